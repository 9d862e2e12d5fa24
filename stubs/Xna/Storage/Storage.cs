// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage: the storage device is a folder (env XNA_STORAGE_DIR,
// read by the Guide's storage selector) and a container is a subfolder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string folder;

        internal StorageDevice(string folder)
        {
            this.folder = folder;
        }

        // Free bytes of the drive holding the folder (its nearest existing parent if not made yet).
        public long FreeSpace
        {
            get
            {
                string existing = Path.GetFullPath(folder);
                while (!Directory.Exists(existing))
                {
                    existing = Path.GetDirectoryName(existing);
                }
                return new DriveInfo(existing).AvailableFreeSpace;
            }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Path.Combine(folder, titleName));
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
            Directory.CreateDirectory(path);
        }

        public string Path
        {
            get { return path; }
        }

        public void Dispose()
        {
        }
    }
}
