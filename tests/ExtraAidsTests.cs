// Jobs 23 and 24: the TextMeshPro validators fed as an input field feeds them (the example's `type`
// command), and the developer aids as the example's scenes hold them.
using System.IO;
using Core.Utilities;
using UnityEngine.StandIn;
using Xunit;

public class ExtraAidsTests
{
    static string Typed(string command)
    {
        var output = new StringWriter();
        Commands.Do(command, output);
        return output.ToString().Trim();
    }

    [Fact]
    public void DigitValidatorDropsLettersPhoneValidatorFormatsTenDigits()
    {
        Assert.Equal("123", Typed("type digit 12a3"));
        Assert.Equal("(555) 123-4567", Typed("type phone 5551234567"));
    }

    [Fact]
    public void SpaceKeyGivesDiamondsAndCompletesTheBeginnerTask()
    {
        Play.Start(Play.NewDataFolder());
        GameDataManager data = GameDataManager.instance;
        int diamonds = data.GetDiamond();
        int task = data.Domain.newTask.id;
        Assert.Equal("key: Escape is not a key", Typed("key Escape"));
        Typed("key Space");
        Assert.Equal(diamonds + 10, data.GetDiamond());
        Assert.Contains(task, data.Domain.completedNewTaskIds);
        Assert.NotEqual(task, data.Domain.newTask.id);
    }
}
