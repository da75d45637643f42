using System;
using System.Windows.Forms;

namespace FlashPlayerExample
{
    // A window that hosts the FlashPlayer control and plays the movie given on the command line.
    // Usage: FlashPlayerExample.exe MOVIE_URL
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Form form = new Form() { Text = "FlashPlayer", Width = 480, Height = 240 };
            FlashPlayer.FlashPlayer player = new FlashPlayer.FlashPlayer() { Dock = DockStyle.Fill };
            form.Controls.Add(player);
            string movie = args.Length > 0 ? args[0] : "movie.swf";
            player.LoadMovie(movie);
            Console.WriteLine("Playing {0} in a window: close it, or press Ctrl+C, to quit", movie);
            Application.Run(form);
        }
    }
}
