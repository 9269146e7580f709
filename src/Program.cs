/*
 * Application entry point: it initializes the application configuration and runs Form1's message
 * loop on an STA thread.
 */
using System;
using System.Windows.Forms;

#pragma warning disable CS8604
#pragma warning disable CS8600

namespace makaleAiBot
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            ApplicationConfiguration.Initialize();
            Application.Run(new Form1());
        }
    }
}
