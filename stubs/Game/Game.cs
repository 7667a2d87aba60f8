// Stand-in for the game client, which is not part of this project: it shows the arguments the
// launcher starts it with (-osk_server, -osk_token, -osk_store) and waits for Enter.
using System;

namespace Ravenous_Online.Stubs
{
    public static class Game
    {
        public static void Main(string[] args)
        {
            Console.WriteLine("Ravenous started with: " + string.Join(" ", args));
            Console.WriteLine("Press Enter to quit.");
            Console.ReadLine();
        }
    }
}
