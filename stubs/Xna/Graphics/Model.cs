// Stand-in for XNA 3.1's models (Microsoft.Xna.Framework.Graphics): Model, ModelMesh, ModelBone and
// their collections. Nothing is drawn; bone transforms are combined as XNA does.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        private readonly ModelBoneCollection bones;
        private readonly ModelMeshCollection meshes;

        internal Model(IList<ModelBone> bones, IList<ModelMesh> meshes)
        {
            this.bones = new ModelBoneCollection(bones);
            this.meshes = new ModelMeshCollection(meshes);
        }

        public ModelBoneCollection Bones
        {
            get { return bones; }
        }

        public ModelMeshCollection Meshes
        {
            get { return meshes; }
        }

        public object Tag { get; set; }

        // Each bone's transform times its parents' (bones come after their parents).
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < bones.Count; i++)
            {
                ModelBone bone = bones[i];
                destinationBoneTransforms[i] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }
    }

    public sealed class ModelBone
    {
        internal ModelBone(int index, Matrix transform, ModelBone parent)
        {
            Index = index;
            Transform = transform;
            Parent = parent;
        }

        public int Index { get; private set; }
        public Matrix Transform { get; private set; }
        public ModelBone Parent { get; private set; }
    }

    public sealed class ModelMesh
    {
        private readonly ModelEffectCollection effects;

        internal ModelMesh(ModelBone parentBone, IList<Effect> effects)
        {
            ParentBone = parentBone;
            this.effects = new ModelEffectCollection(effects);
        }

        public ModelBone ParentBone { get; private set; }

        public ModelEffectCollection Effects
        {
            get { return effects; }
        }

        /// <summary>
        /// This draws nothing here, while XNA draws each of the mesh's parts with its effect.
        /// </summary>
        public void Draw()
        {
        }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones)
            : base(bones)
        {
        }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes)
            : base(meshes)
        {
        }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects)
            : base(effects)
        {
        }
    }
}
