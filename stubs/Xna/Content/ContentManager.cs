// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Content.ContentManager: textures, fonts, effects,
// models and sounds are blank placeholders made in memory; any other type is read from
// <RootDirectory>/<asset>.xml with XmlSerializer, as is a model's Tag when that file exists (its root
// element's Type attribute names the Tag's type). Loads are cached by name and locked (the game's
// loading thread loads too).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ContentManager
    {
        // The size of every placeholder texture.
        internal const int TextureSize = 64;

        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();
        private readonly object sync = new object();

        /// <summary>
        /// The service provider is ignored here, while XNA's ContentManager throws
        /// ArgumentNullException for a null one.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider)
        {
            RootDirectory = "";
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            // A null name throws NullReferenceException here rather than XNA's
            // ArgumentNullException, and the cast below throws InvalidCastException where XNA
            // throws ContentLoadException for an asset cached as another type.
            string name = assetName.Replace('\\', '/');
            lock (sync)
            {
                object asset;
                if (!loaded.TryGetValue(name, out asset))
                {
                    asset = ReadAsset(typeof(T), name);
                    loaded.Add(name, asset);
                }
                return (T)asset;
            }
        }

        private object ReadAsset(Type type, string name)
        {
            if (type == typeof(Texture2D))
            {
                Texture2D texture = new Texture2D(null, TextureSize, TextureSize);
                texture.Name = name;
                return texture;
            }
            if (type == typeof(SpriteFont))
            {
                return new SpriteFont();
            }
            if (type == typeof(Effect))
            {
                Effect effect = new Effect();
                effect.Name = name;
                return effect;
            }
            if (type == typeof(SoundEffect))
            {
                return new SoundEffect(name);
            }
            if (type == typeof(Model))
            {
                return MakeModel(name);
            }
            string file = DataFile(name);
            try
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    return new XmlSerializer(type).Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                throw new ContentLoadException("Error loading \"" + name + "\" from " + file + ".", e);
            }
        }

        // One bone (index 0) and one mesh whose one effect is a BasicEffect; the Tag from the data
        // file when there is one.
        private Model MakeModel(string name)
        {
            ModelBone root = new ModelBone(0, Matrix.Identity, null);
            BasicEffect effect = new BasicEffect();
            ModelMesh mesh = new ModelMesh(root, new Effect[] { effect });
            Model model = new Model(new ModelBone[] { root }, new ModelMesh[] { mesh });

            string file = DataFile(name);
            if (File.Exists(file))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(file);
                    Type tagType = FindType(document.DocumentElement.GetAttribute("Type"));
                    using (FileStream stream = File.OpenRead(file))
                    {
                        model.Tag = new XmlSerializer(tagType).Deserialize(stream);
                    }
                }
                catch (Exception e)
                {
                    throw new ContentLoadException("Error loading the Tag of \"" + name + "\" from " + file + ".", e);
                }
            }
            return model;
        }

        private string DataFile(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, RootDirectory, name + ".xml");
        }

        private static Type FindType(string fullName)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName);
                if (type != null)
                {
                    return type;
                }
            }
            throw new InvalidOperationException("No loaded type is named \"" + fullName + "\".");
        }

        public void Unload()
        {
            lock (sync)
            {
                // This only forgets the cached assets, while XNA's Unload also disposes the ones
                // that are IDisposable.
                loaded.Clear();
            }
        }
    }
}
