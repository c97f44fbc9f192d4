using System;
using Xunit;

namespace MelsaRia.IRDPrint.Tests
{
    public class CommandLineParserTests
    {
        /// <summary>
        /// The test assembly's entry point: a caller that builds its own parser with the
        /// one-argument constructor, parses this process's command line and prints what it got.
        /// </summary>
        public static void Main()
        {
            CommandLineParser parser = new CommandLineParser(Environment.CommandLine);
            parser.AddCommand("greet", "Greet");
            parser.AddSwitch(new string[] { "name", "n" }, "A name", typeof(string));
            parser.Parse(false);
            Console.Write(parser.Command + "|" + parser["name"] + "|" + string.Join(" ", parser.UnhandledSwitches));
        }

        [Fact]
        public void ACallerParsesItsOwnSwitchesAndGetsTheUnhandledOnes()
        {
            Assert.Equal("greet|Ann|--loud /x", ProgramTests.Run("greet --loud -n Ann /x", "IRDPrint.Tests.exe"));
        }
    }
}
