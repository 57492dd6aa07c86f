/*
 * Writes a fixed string to Text.txt on the desktop, then shows a message box.
 */
using System;

class Program
{
    static void Main(string[] args)
    {
        string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\Text.txt";
        // Creates the file or replaces its contents; if this throws, no message appears.
        System.IO.File.WriteAllText(path, "Testtestsetset");
        System.Windows.Forms.MessageBox.Show("It works!");
    }
}
