// Stand-in for the phone and the Forms renderer: the start of the app on this machine. It does what
// MainActivity and the Android renderer do (start the real App, run its start, sleep and resume,
// show its pages) and shows the screen as text; typed commands act as the user. The data folder,
// where the app's cache and the phone's push token are kept, is CSCOMPANION_DATA.
using System;

namespace CompanionHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var phone = Phone.Start();
            Console.WriteLine(Phone.Help);
            Console.WriteLine(phone.Screen());
            while (true)
            {
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                    break;
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine(phone.Run(line));
            }
            phone.Ui.Invoke(() => phone.App.SendSleep());
            phone.Settle();
        }
    }
}
