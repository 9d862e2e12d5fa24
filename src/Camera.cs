using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LGSE.Helpers;
using LGSE;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarOnslaught
{
    /// <summary>
    /// A simple first-person camera class that lets the viewer explore the
    /// 3D environment.
    /// </summary>
    public class Camera
    {
        /// <summary>
        /// View and projection are rebuilt each frame by the UpdateCamera overloads; effects read
        /// them from Main.Camera.
        /// </summary>
        public Matrix ViewMatrix;

        public Matrix ProjectionMatrix;

        // The exact position of the camera in world coordinates.
        public Vector3 Position;

        // The exact point in world coordinates that the camera points to.
        public Vector3 LookAt;

        // The camera's rotation angle.
        public Vector3 Rotation;

        // The distance to the near view plane from the camera position.
        public float NearClip;

        // The distance to the far view plane from the camera position.
        public float FarClip;

        /// <summary>
        /// When set, stick input neither turns nor moves the camera.
        /// </summary>
        public bool FixedCamera;

        // The reference direction used to calculate the camera rotation.
        protected Vector3 cameraReference = new Vector3(0, 0, 1);



        /// <summary>
        /// Constructor, sets the standard values.
        /// </summary>
        public Camera()
        {
            NearClip = 0.01f;
            FarClip = 100f;
        }



        /// <summary>
        /// Recalculate the camera's view matrix.
        /// </summary>
        public void UpdateCamera(GameTime gameTime, GraphicsDevice graphics)
        {
            // Bestimmung des Camera Targets

            Vector3 cameraPosition = Position;
            // cameraRotation, cameraDirection and cameraTarget are computed but the view uses
            // LookAt directly.
            Matrix cameraRotation = Matrix.CreateRotationY(Rotation.Y);
            // Get the direction of the camera
            Vector3 cameraDirection = Vector3.Transform(
                                        cameraReference, cameraRotation);
            Vector3 cameraTarget = cameraPosition + cameraDirection;

            // This overload treats LookAt as a world point. The InputState overload treats it as a
            // direction from Position, so callers must match the overload to what LookAt holds.
            ViewMatrix = Matrix.CreateLookAt(
                                cameraPosition,
                                LookAt,
                                Vector3.Up);

            Viewport viewport = graphics.Viewport;
            // The float cast avoids integer division; 1280x720 gives about 1.78.
            float aspectRatio = viewport.Width / (float)viewport.Height;
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                viewAngle,
                aspectRatio,
                NearClip,
                FarClip);
        }

        /// <summary>
        /// Recalculate the camera's position and look direction.
        /// </summary>
        public void UpdateCameraPosition(GameTime gameTime)
        {
            // Per-frame time in milliseconds, scaled below by 0.001 for turning and 0.01 for
            // moving. A full stick deflection for 16 ms turns 0.016 radians and moves 0.16 units
            // along LookAt.
            float timeDifference = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Get the current movement data
            float pitch = 0;
            float turn = 0;

            // ControllingPlayer can be null before a pad is picked; the index cast needs a value.
            if (GameHelper.ControllingPlayer != null && !FixedCamera)
            {
                pitch = -Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y * timeDifference * 0.001f;
                turn = -Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.X * timeDifference * 0.001f;
            }

            // Build up the rotation axes for this frame
            Vector3 right = Vector3.Cross(Vector3.Up, LookAt);
            // realUp lies in the horizontal plane here, so the dot test limits how far LookAt can
            // tilt vertically.
            Vector3 realUp =
                Vector3.Cross(right, Vector3.Up);
            
            Matrix pitchMatrix = Matrix.CreateFromAxisAngle(right, pitch);
            Matrix turnMatrix = Matrix.CreateFromAxisAngle(Vector3.Up, turn);
            
            // Calculate the new LookAt vector
            Vector3 tiltedLookAt = Vector3.TransformNormal(LookAt,
                pitchMatrix * turnMatrix);

            // Only update LookAt if it wouldn't be facing straight up after the
            // transform is applied
            if (Vector3.Dot(tiltedLookAt, realUp) > 0.001f)
            {
                // Re-normalised so repeated small rotations do not shrink or grow LookAt.
                LookAt = Vector3.Normalize(tiltedLookAt);
            }

            if (GameHelper.ControllingPlayer != null)
            {
                if (!FixedCamera)
                {
                    Position += LookAt * Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y * timeDifference * 0.01f;
                    Position -= right * Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.X * timeDifference * 0.01f;
                }
            }
            else
            {
                // Multiplying by zero leaves Position unchanged when no player controls the
                // camera.
                Position += LookAt * 0 * timeDifference * 0.01f;
                Position -= right * 0 * timeDifference * 0.01f;
            }
        }

        protected static float viewAngle = MathHelper.PiOver4;

        public void UpdateCamera(GameTime gameTime, GraphicsDevice graphics, InputState input)
        {
            // Bestimmung des Camera Targets

            Vector3 cameraPosition = Position;
            Matrix cameraRotation = Matrix.CreateRotationY(Rotation.Y);
            // Get the direction of the camera
            Vector3 cameraDirection = Vector3.Transform(
                                        cameraReference, cameraRotation);
            Vector3 cameraTarget = cameraPosition + cameraDirection;
            // Here LookAt is a direction, so the target is Position + LookAt.
            ViewMatrix = Matrix.CreateLookAt(Position, Position + LookAt, Vector3.Up);

            Viewport viewport = graphics.Viewport;
            float aspectRatio = viewport.Width / (float)viewport.Height;
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                viewAngle,
                aspectRatio,
                NearClip,
                FarClip);
        }
    }
}
