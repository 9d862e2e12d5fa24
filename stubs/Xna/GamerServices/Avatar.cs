// Stand-in for XNA 3.1's avatar types in Microsoft.Xna.Framework.GamerServices: the renderer draws nothing,
// the skeleton is a fixed 71-bone table, animations hold identity bone transforms over a fixed length.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset
    {
        MaleIdleLookAround,
        Stand3,
        Stand7
    }

    public enum AvatarBone
    {
        BackLower = 1
    }

    public struct AvatarExpression
    {
    }

    public sealed class AvatarDescription
    {
        private static readonly Random random = new Random();
        private readonly byte[] description;

        public AvatarDescription(byte[] data)
        {
            description = data;
        }

        public byte[] Description
        {
            get { return description; }
        }

        /// <summary>
        /// XNA's CreateRandom builds a random avatar, while here the 1021 bytes are simply random.
        /// </summary>
        public static AvatarDescription CreateRandom()
        {
            byte[] data = new byte[1021];
            lock (random)
            {
                random.NextBytes(data);
            }
            return new AvatarDescription(data);
        }
    }

    public sealed class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 71;

        private static readonly ReadOnlyCollection<int> parentBones;
        private static readonly ReadOnlyCollection<Matrix> bindPose;

        // A plausible skeleton: the legs hang from the root, the upper body from BackLower; every parent index is
        // below its child's. Each bone sits a small step from its parent.
        static AvatarRenderer()
        {
            int[] parents = new int[BoneCount];
            Vector3[] offsets = new Vector3[BoneCount];
            Vector3 up = new Vector3(0, 0.1f, 0), down = new Vector3(0, -0.2f, 0);
            Vector3 left = new Vector3(-0.1f, 0, 0), right = new Vector3(0.1f, 0, 0);
            Bone(parents, offsets, 0, -1, Vector3.Zero);  // root
            Bone(parents, offsets, 1, 0, up);             // back lower
            Bone(parents, offsets, 2, 0, left + down);    // leg left
            Bone(parents, offsets, 3, 0, right + down);   // leg right
            Bone(parents, offsets, 4, 1, up);             // back upper
            Bone(parents, offsets, 5, 4, up);             // neck
            Bone(parents, offsets, 6, 4, left);           // collar left
            Bone(parents, offsets, 7, 4, right);          // collar right
            Bone(parents, offsets, 8, 2, down);           // knee left
            Bone(parents, offsets, 9, 3, down);           // knee right
            Bone(parents, offsets, 10, 5, up);            // head
            Bone(parents, offsets, 11, 6, left);          // shoulder left
            Bone(parents, offsets, 12, 7, right);         // shoulder right
            Bone(parents, offsets, 13, 8, down);          // ankle left
            Bone(parents, offsets, 14, 9, down);          // ankle right
            Bone(parents, offsets, 15, 11, left);         // elbow left
            Bone(parents, offsets, 16, 12, right);        // elbow right
            Bone(parents, offsets, 17, 13, new Vector3(0, 0, 0.1f));  // toe left
            Bone(parents, offsets, 18, 14, new Vector3(0, 0, 0.1f));  // toe right
            Bone(parents, offsets, 19, 15, left);         // wrist left
            Bone(parents, offsets, 20, 16, right);        // wrist right
            // Five fingers of three joints on each hand: 21..35 left, 36..50 right.
            for (int finger = 0; finger < 5; finger++)
            {
                for (int joint = 0; joint < 3; joint++)
                {
                    int leftBone = 21 + finger * 3 + joint, rightBone = 36 + finger * 3 + joint;
                    Bone(parents, offsets, leftBone, joint == 0 ? 19 : leftBone - 1, left * 0.3f);
                    Bone(parents, offsets, rightBone, joint == 0 ? 20 : rightBone - 1, right * 0.3f);
                }
            }
            // Face and prop bones: 51..68 on the head, 69 and 70 held in the hands.
            for (int bone = 51; bone < 69; bone++)
            {
                Bone(parents, offsets, bone, 10, up * 0.5f);
            }
            Bone(parents, offsets, 69, 19, left * 0.5f);
            Bone(parents, offsets, 70, 20, right * 0.5f);

            Matrix[] pose = new Matrix[BoneCount];
            for (int i = 0; i < BoneCount; i++)
            {
                pose[i] = Matrix.CreateTranslation(offsets[i]);
            }
            parentBones = new ReadOnlyCollection<int>(parents);
            bindPose = new ReadOnlyCollection<Matrix>(pose);
        }

        private static void Bone(int[] parents, Vector3[] offsets, int bone, int parent, Vector3 offset)
        {
            parents[bone] = parent;
            offsets[bone] = offset;
        }

        public AvatarRenderer(AvatarDescription avatarDescription)
            : this(avatarDescription, true)
        {
        }

        /// <summary>
        /// The description and useLoadingEffect are ignored, and IsLoaded is true at once, while
        /// XNA's renderer loads the described avatar in the background and reports IsLoaded false
        /// until it is ready.
        /// </summary>
        public AvatarRenderer(AvatarDescription avatarDescription, bool useLoadingEffect)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 AmbientLightColor { get; set; }

        public bool IsLoaded
        {
            get { return true; }
        }

        // Holds nothing to release: the stand-in draws nothing.
        public void Dispose()
        {
        }

        /// <summary>
        /// Every renderer here shares the same fixed parent table and bind pose, while XNA takes
        /// them from the avatar it loaded.
        /// </summary>
        public ReadOnlyCollection<int> ParentBones
        {
            get { return parentBones; }
        }

        public ReadOnlyCollection<Matrix> BindPose
        {
            get { return bindPose; }
        }

        public void Draw(System.Collections.Generic.IList<Matrix> bones, AvatarExpression expression)
        {
        }
    }

    public sealed class AvatarAnimation
    {
        /// <summary>
        /// Every preset lasts two seconds here, while XNA's presets each have their own length.
        /// </summary>
        private static readonly TimeSpan length = TimeSpan.FromSeconds(2);
        private readonly ReadOnlyCollection<Matrix> boneTransforms;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
            for (int i = 0; i < bones.Length; i++)
            {
                bones[i] = Matrix.Identity;
            }
            // These transforms stay identity whatever CurrentPosition is, while XNA's animation
            // poses the bones for its current position.
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public TimeSpan CurrentPosition { get; set; }

        public TimeSpan Length
        {
            get { return length; }
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = CurrentPosition + elapsedAnimationTime;
            if (loop)
            {
                position = TimeSpan.FromTicks(position.Ticks % length.Ticks);
            }
            else if (position > length)
            {
                position = length;
            }
            CurrentPosition = position;
        }
    }
}
