/*
 * Stores a file's bytes in the files table by section and uid and reads them back: Save reads the
 * file from disk and inserts or overwrites its row, Get loads the bytes, and AsImage decodes them.
 * Both use the given connection or, when it is null, the shared one from CMN.Adapt.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;

namespace Common
{
    // a file kept in the database, where every workstation sees it, by section and uid
    public class FileNetworkItem
    {
        private byte[] data_;

        // null when the data is not an image
        public Image AsImage
        {
            // Bytes that Image.FromStream can't decode throw ArgumentException and give null; the
            // stream stays undisposed because the Image needs it open for its lifetime.
            get { try { return Image.FromStream(new MemoryStream(data_)); } catch (ArgumentException) { return null; } }
        }

        static IDbConnection Connection(IDbConnection conn)
        {
            return conn ?? CMN.Adapt.Open;
        }

        public static FileNetworkItem Get(string section, string uid, bool local, bool shared, IDbConnection conn)
        {
            IDbCommand cmd = CMN.DB.Select("select data from files where section = @section and uid = @uid", Connection(conn));
            CMN.DB.AddParam(cmd, "section", section);
            CMN.DB.AddParam(cmd, "uid", uid);
            object data = cmd.ExecuteScalar();
            // ExecuteScalar gives null when no row matches and DBNull when the row's data is NULL;
            // both give null rather than an item.
            return data == null || data == DBNull.Value ? null : new FileNetworkItem { data_ = (byte[])data };
        }

        public static FileNetworkItem Save(string path, string section, bool local, bool shared, string uid, IDbConnection conn)
        {
            var item = new FileNetworkItem { data_ = File.ReadAllBytes(path) };
            // When the insert hits a duplicate key, the existing row's name, data and date are
            // overwritten instead, so saving again replaces the stored file.
            IDbCommand cmd = CMN.DB.Select("insert into files(section, uid, name, data, date) values(@section, @uid, @name, @data, now())" +
                " on duplicate key update name = @name, data = @data, date = now()", Connection(conn));
            CMN.DB.AddParam(cmd, "section", section);
            CMN.DB.AddParam(cmd, "uid", uid);
            CMN.DB.AddParam(cmd, "name", Path.GetFileName(path));
            CMN.DB.AddParam(cmd, "data", item.data_);
            cmd.ExecuteNonQuery();
            return item;
        }
    }
}
