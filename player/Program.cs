// The start (stands in for the phone's launcher): dotnet run --project player -- [--api URL] [--device DIR]
// [--device-id ID]; then one command a line on standard input until quit.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        string api = Player.DefaultApi, device = "device", id = "device-0001";
        for (int i = 0; i + 1 < args.Length; i += 2)
            switch (args[i])
            {
                case "--api": api = args[i + 1]; break;
                case "--device": device = args[i + 1]; break;
                case "--device-id": id = args[i + 1]; break;
            }
        Console.WriteLine("player: content server " + api + ", device " + device);
        var player = new Player(api, device, id);
        Console.Write(player.Output);
        player.Echo = Console.WriteLine;
        string line;
        while (!player.Done && (line = Console.ReadLine()) != null)
            if (line.Trim() != "") player.Run(line);
    }
}
