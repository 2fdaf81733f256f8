using System.IO;
using UnityEngine;
using Xunit;

public class HSMTests
{
    public class Leaver : HSMStateBehaviour
    {
        public static bool Leave;

        private void StateUpdate()
        {
            if (Leave)
            {
                StateRequestExit();
            }
        }
    }

    public class Holder : HSMStateBehaviour
    {
        public static bool MayExit;

        private void StateEnter()
        {
            StateRequestExit(0);
        }

        private bool StateExit()
        {
            return MayExit;
        }
    }

    private static string Leaf(string name)
    {
        return "<HSMState Name='" + name + "' GUIDString='" + name + "' EntryCount='1' ExitCount='1'><LogicLink>" + name + "</LogicLink></HSMState>";
    }

    private static HSMController Start(Game game)
    {
        string dir = Path.Combine(Host.PersistentDataPath, "Resources");
        Directory.CreateDirectory(Path.Combine(dir, "States"));
        Directory.CreateDirectory(Path.Combine(dir, "Logic"));
        File.WriteAllText(Path.Combine(dir, "States", "Leaver.xml"), Leaf("Leaver"));
        File.WriteAllText(Path.Combine(dir, "States", "Holder.xml"), Leaf("Holder"));
        File.WriteAllText(Path.Combine(dir, "States", "Root.xml"),
            "<HSMState Name='Root' GUIDString='Root' EntryCount='1' ExitCount='1'>" +
            "<EntryLinks><HSMLink SourcePoint='0' DestPoint='0' DestinationEntity='r/A' /></EntryLinks><ChildDefinitions>" +
            "<HSMStateRef Name='A' GUIDString='r/A' ReferenceEntityGUID='Leaver'><ExitLinks><HSMLink SourcePoint='0' DestPoint='0' DestinationEntity='r/B' /></ExitLinks></HSMStateRef>" +
            "<HSMStateRef Name='B' GUIDString='r/B' ReferenceEntityGUID='Holder'><ExitLinks><HSMLink SourcePoint='0' DestPoint='0' DestinationEntity='Root' /></ExitLinks></HSMStateRef>" +
            "</ChildDefinitions></HSMState>");
        File.WriteAllText(Path.Combine(dir, "Logic", "Leaver.prefab"), "{ 'name': 'Leaver', 'components': [ { 'type': 'HSMTests+Leaver' } ] }");
        File.WriteAllText(Path.Combine(dir, "Logic", "Holder.prefab"), "{ 'name': 'Holder', 'components': [ { 'type': 'HSMTests+Holder' } ] }");
        Host.ResourcesPath = dir;
        Leaver.Leave = false;
        Holder.MayExit = false;

        Host.BuildScene("[ { 'name': 'HSM', 'components': [ { 'type': 'HSMStateLogger' } ], 'children': [ { 'name': 'Loader', 'components': [ { 'type': 'HSMLoader', 'fields': { " +
            "'m_rootStateAsset': 'States/Root', 'm_hsmContext': { 'm_controllerRoot': '#', 'm_stateMachineListener': '#:HSMStateLogger', 'm_statePath': 'States', 'm_logicPath': 'Logic' } } } ] } ] } ]");
        game.Frames(3);
        return Object.FindObjectOfType<HSMController>();
    }

    [Fact]
    public void LoaderBuildsTheTreeAndAnExitMovesToTheLinkedSibling()
    {
        using (Game game = new Game(false))
        {
            HSMController controller = Start(game);
            Assert.Contains("HSM enter Root/A", game.Output);
            Assert.DoesNotContain("HSM enter Root/B", game.Output);

            Leaver.Leave = true;
            game.Frames(2);

            Assert.Contains("HSM exit Root/A", game.Output);
            Assert.Contains("HSM enter Root/B", game.Output);
            Assert.DoesNotContain("ASSERT", game.Output);
        }
    }

    [Fact]
    public void StateExitReturningFalseHoldsTheStateUntilItAllows()
    {
        using (Game game = new Game(false))
        {
            HSMController controller = Start(game);
            Leaver.Leave = true;
            game.Frames(5);

            Assert.DoesNotContain("HSM exit Root/B", game.Output);
            Assert.Null(controller.ExitPoint);

            Holder.MayExit = true;
            game.Frames(2);

            Assert.Contains("HSM exit Root/B", game.Output);
            Assert.Equal(0, controller.ExitPoint);
        }
    }
}
