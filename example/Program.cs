// The start: does the engine player's part (filled by the example issue).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
