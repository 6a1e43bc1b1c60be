// First-start unpacking of the data an Android package ships zipped. This build ships its data as plain
// files under Resources, read in place, so there is nothing to unpack.
public static class AndroidFileTransfer
{
    public static void UnZipFileOnAndroid()
    {
    }
}
