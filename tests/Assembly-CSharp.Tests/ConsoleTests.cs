using UnityEngine;
using Xunit;

public class ConsoleTests
{
    public class Adder : ConsoleScript
    {
        public static int Sum;

        [ConsoleCommand("Add", "adds numbers")]
        public void Add(int a)
        {
            Sum = a;
        }

        [ConsoleCommand("Add")]
        public void Add(int a, int b)
        {
            Sum = a + b;
        }
    }

    private static void Type(Game game, string line)
    {
        Host.TypeText(line + "\n");
        game.Frames(1);
    }

    [Fact]
    public void TypedLineRunsTheCommandOverloadThatTakesItsArguments()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            new GameObject("Adder", typeof(Adder));

            Type(game, "Add 2 3");
            Assert.Equal(5, Adder.Sum);
            Type(game, "Add 7");
            Assert.Equal(7, Adder.Sum);
        }
    }

    [Fact]
    public void BadLinesPrintTheirErrorAndUsage()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            new GameObject("Adder", typeof(Adder));
            Adder.Sum = 0;

            Type(game, "Add 1 2 3");
            Type(game, "Add x");
            Type(game, "NoSuchCommand 5");

            Assert.Equal(0, Adder.Sum);
            Assert.Contains("Add: Too many arguments", game.Output);
            Assert.Contains("Usage: Add [a] <b>", game.Output);
            Assert.Contains("Add: Invalid parameter 'x' for 'a'", game.Output);
            Assert.Contains("NoSuchCommand: Unknown command", game.Output);
        }
    }
}
