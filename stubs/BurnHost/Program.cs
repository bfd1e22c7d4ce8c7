// Stand-in for the Burn engine's executable: starts the stand-in engine with the command line and exits with its code.
namespace BurnHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return new StandInEngine(args).Run();
        }
    }
}
