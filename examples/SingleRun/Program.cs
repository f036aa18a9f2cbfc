using System;

namespace SingleRun
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("Batch single run: owned by the issue on the batch single run (issue 7).");
            return 0;
        }
    }
}
