// Stand-in for XNA 3.1's effects (Microsoft.Xna.Framework.Graphics): Effect, its parameters,
// techniques and passes, and BasicEffect. Values are kept; nothing is drawn. A parameter asked for
// by name exists on first use, so a placeholder effect serves any shader's parameters.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : GraphicsResource
    {
        private readonly EffectParameterCollection parameters = new EffectParameterCollection();

        internal Effect()
        {
            CurrentTechnique = new EffectTechnique();
        }

        public EffectParameterCollection Parameters
        {
            get { return parameters; }
        }

        public EffectTechnique CurrentTechnique { get; private set; }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectParameter
    {
        private object value;

        internal EffectParameter(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void SetValue(float value) { this.value = value; }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Matrix[] value) { this.value = value; }
    }

    public sealed class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                // XNA gives null for an unknown name, while here a new parameter is added, so any
                // name works.
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter(name);
                    parameters.Add(name, parameter);
                }
                return parameter;
            }
        }
    }

    public sealed class EffectTechnique
    {
        private readonly EffectPassCollection passes = new EffectPassCollection();

        internal EffectTechnique()
        {
        }

        public EffectPassCollection Passes
        {
            get { return passes; }
        }
    }

    public sealed class EffectPassCollection
    {
        /// <summary>
        /// Every technique has exactly one pass here, whatever the shader, while XNA gives the
        /// shader's own passes.
        /// </summary>
        private readonly EffectPass[] passes = { new EffectPass() };

        internal EffectPassCollection()
        {
        }

        public EffectPass this[int index]
        {
            get { return passes[index]; }
        }
    }

    public sealed class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class BasicEffect : Effect
    {
        internal BasicEffect()
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
            DiffuseColor = Vector3.One;
            Alpha = 1f;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public float Alpha { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public bool VertexColorEnabled { get; set; }
        public Texture2D Texture { get; set; }
    }
}
