using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StateMachineTests
{
    public class Machine : StateMachine<Machine>
    {
        public List<string> Calls = new List<string>();

        private void Unhandled()
        {
            Calls.Add("owner Unhandled");
        }
    }

    public class Named : State<Machine>
    {
        private readonly string m_name;

        public Named(string name)
        {
            m_name = name;
        }

        public override void Enter() { Owner.Calls.Add(m_name + " Enter"); }

        public override void Execute() { Owner.Calls.Add(m_name + " Execute"); }

        public override void Exit() { Owner.Calls.Add(m_name + " Exit"); }

        public override bool HandleMessage(string msg, Object data)
        {
            Owner.Calls.Add(m_name + " " + msg);
            return msg == "Handled";
        }
    }

    [Fact]
    public void ChangeStateExitsTheOldAndEntersTheNewAndMessagesFallBackToTheOwner()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            Machine machine = new GameObject("Machine").AddComponent<Machine>();
            machine.ChangeState(new Named("A"));
            game.Frames(1);
            machine.ChangeState(new Named("B"));
            machine.ProcessMessage("Handled");
            machine.ProcessMessage("Unhandled");
            machine.GotoPreviousState();

            Assert.Equal(new[] { "A Enter", "A Execute", "A Exit", "B Enter", "B Handled", "B Unhandled", "owner Unhandled", "B Exit", "A Enter" }, machine.Calls);
        }
    }
}
