/*
 * Fetches and stores one picture per child through FileNetworkItem under a fixed section, keyed by
 * "kda" followed by the child id. Child id 0 means no child: Get returns null and Save returns
 * false.
 */
using System.Drawing;

using Common;

public class ChildPicture
{
    /// <summary>
    /// Created on first use and then shared, so every caller of Empty gets the same bitmap
    /// instance.
    /// </summary>
    private static Image empty_;
    const string Section = "kdapic";

    public static Image Empty
    {
        get
        {
            if (empty_ == null) empty_ = new Bitmap(200, 200);
            return empty_;
        }
    }

    static string getuid(uint child)
    {
        return "kda" + child.ToString();
    }

    public static Image Get(uint child)
    {
        var uid = getuid(child);
        if (child > 0)
        {
            // When no stored item is found, the blank image is returned instead of null.
            var item = FileNetworkItem.Get(Section, uid, false, true, null);
            return item != null ? item.AsImage : Empty;
        }
        return null;
    }

    public static bool Save(uint child, string path)
    {
        var uid = getuid(child);
        if (child > 0)
        {
            var item = FileNetworkItem.Save(path, Section, false, true, uid, null);
            return item != null ? item.AsImage != null : false;
        }
        return false;
    }
}
