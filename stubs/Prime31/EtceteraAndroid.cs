// Stand-in for Prime31's Etcetera Android plug-in (the native share intent): records each share
// and whether its image file existed at the time, shows nothing; written for this project, not the
// plug-in's code.
using System.Collections.Generic;
using System.IO;

public static class EtceteraAndroid
{
    public class Share
    {
        public string Path;
        public string Caption;
        public bool FileExisted;
    }

    private static readonly List<Share> s_shares = new List<Share>();

    // Host/tests: the shares asked for, oldest first.
    public static IList<Share> Shares => s_shares.AsReadOnly();

    public static void shareImageWithNativeShareIntent(string pathToImage, string caption)
    {
        s_shares.Add(new Share { Path = pathToImage, Caption = caption, FileExisted = File.Exists(pathToImage) });
    }

    public static void Reset()
    {
        s_shares.Clear();
    }
}
