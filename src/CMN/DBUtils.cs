namespace CMN
{
    // database access settings, set by Global.Config.Reconfig from config.cfg
    public class DBUtils
    {
        public static string Server;
        public static string UserId;
        public static string Password;
        public static string DataBase;
    }

    public class DBAccessConfig
    {
        // the value after 'access=': base64 of "server;user;password"
        public static string[] AccessString(string value)
        {
            // The value is trimmed first so surrounding whitespace does not break decoding; the
            // parts come back in encoded order: server, user, password.
            return Str.Base64Decode(value.Trim()).Split(';');
        }
    }
}
