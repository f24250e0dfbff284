// Stand-in of the host bridge (Tamersoft.DexToNET): the host's database storage, where add-ins keep
// settings by scope, store type and store id. The stand-in keeps each store as a file under its data folder
// (DbStorage/<scope>/<store type>/<store id>).
namespace Tamersoft.DexToNET
{
    using System;
    using System.IO;

    public enum DbStorageScope
    {
        System,
        User,
        SessionCompany,
        SessionUserClass,
        SessionUserId
    }

    public class DbStorage
    {
        private readonly DexApplication _application;

        internal DbStorage(DexApplication application)
        {
            _application = application;
        }

        public bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>Reads a store; a store that does not exist reads as empty (its reader's Load fails, as LoadFavorite expects).</summary>
        public DbStorageInputStream GetInputStream(DbStorageScope scope, Guid storeType, Guid storeId)
        {
            return new DbStorageInputStream(StorePath(scope, storeType, storeId));
        }

        /// <summary>Writes a store (made or replaced).</summary>
        public DbStorageOutputStream GetOutputStream(DbStorageScope scope, Guid storeType, Guid storeId)
        {
            string path = StorePath(scope, storeType, storeId);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new DbStorageOutputStream(path);
        }

        public void DeleteStore(DbStorageScope scope, Guid storeType, Guid storeId)
        {
            File.Delete(StorePath(scope, storeType, storeId));
        }

        private string StorePath(DbStorageScope scope, Guid storeType, Guid storeId)
        {
            HostSettings settings = _application.Settings;
            string owner;
            switch (scope)
            {
                case DbStorageScope.SessionCompany:
                    owner = settings.CompanyDatabase;
                    break;
                case DbStorageScope.User:
                case DbStorageScope.SessionUserId:
                    owner = settings.UserId;
                    break;
                default:
                    owner = "";
                    break;
            }

            return Path.Combine(settings.DataFolder, "DbStorage", scope + (owner.Length > 0 ? "-" + owner : ""),
                storeType.ToString(), storeId.ToString());
        }
    }

    public class DbStorageInputStream : MemoryStream
    {
        internal DbStorageInputStream(string path)
            : base(File.Exists(path) ? File.ReadAllBytes(path) : new byte[0], false)
        {
        }
    }

    public class DbStorageOutputStream : FileStream
    {
        internal DbStorageOutputStream(string path)
            : base(path, FileMode.Create, FileAccess.Write)
        {
        }
    }
}
