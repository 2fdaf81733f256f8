/*
 * Console commands that pass their integer straight to the demo funds source, for exercising
 * funds-based quests.
 */
using UnityEngine;

public class QuestCommands : ConsoleScript 
{
    [ConsoleCommand("GiveFunds")]
    public void GiveFunds(int value)
    {
        DemoQuestFundsDataSource.Instance.GiveFunds(value);
    }


    [ConsoleCommand("SpendFunds")]
    public void SpendFunds(int value)
    {
        DemoQuestFundsDataSource.Instance.SpendFunds(value);
    }
}
