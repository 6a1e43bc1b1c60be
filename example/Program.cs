public static class Program
{
    public static int Main(string[] args)
    {
        System.Console.WriteLine("host: not yet joined");
        return 0;
    }
}
