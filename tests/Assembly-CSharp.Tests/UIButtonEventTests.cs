using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class UIButtonEventTests
{
    [Fact]
    public void TapRaisesPressReleaseAndClickWhileEnabled()
    {
        using (Game game = new Game())
        {
            GameObject button = new GameObject("Button", typeof(UIButtonEvent));
            UIButtonEvent events = button.GetComponent<UIButtonEvent>();
            List<string> raised = new List<string>();
            events.PressEvent += e => raised.Add("press");
            events.ReleaseEvent += e => raised.Add("release");
            events.ClickEvent += e => raised.Add("click " + e.CachedGameObject.name);

            UICamera.Tap(button);
            events.enabled = false;
            UICamera.Tap(button);

            Assert.Equal(new[] { "press", "release", "click Button" }, raised);
        }
    }

    [Fact]
    public void ButtonClickProgressorLeavesItsStateWhenItsButtonIsClicked()
    {
        using (Game game = new Game(false))
        {
            string dir = Path.Combine(Host.PersistentDataPath, "Resources");
            Directory.CreateDirectory(Path.Combine(dir, "States"));
            Directory.CreateDirectory(Path.Combine(dir, "Logic"));
            File.WriteAllText(Path.Combine(dir, "States", "Wait.xml"), "<HSMState Name='Wait' GUIDString='Wait' EntryCount='1' ExitCount='1'><LogicLink>Wait</LogicLink></HSMState>");
            File.WriteAllText(Path.Combine(dir, "States", "Root.xml"), "<HSMState Name='Root' GUIDString='Root' EntryCount='1' ExitCount='1'><LogicLink>Screen</LogicLink>" +
                "<EntryLinks><HSMLink SourcePoint='0' DestPoint='0' DestinationEntity='r/W' /></EntryLinks><ChildDefinitions><HSMStateRef Name='W' GUIDString='r/W' ReferenceEntityGUID='Wait'>" +
                "<StaticState><HSMDataPair><Key>ButtonName</Key><Value>Next</Value></HSMDataPair></StaticState></HSMStateRef></ChildDefinitions></HSMState>");
            File.WriteAllText(Path.Combine(dir, "Logic", "Wait.prefab"), "{ 'name': 'Wait', 'components': [ { 'type': 'ButtonClickProgressor' } ] }");
            File.WriteAllText(Path.Combine(dir, "Logic", "Screen.prefab"), "{ 'name': 'Screen', 'components': [ { 'type': 'UIRoot' } ], 'children': [ { 'name': 'Next', 'components': [ { 'type': 'UnityEngine.BoxCollider' }, { 'type': 'HSMButtonEventHook' } ] } ] }");
            Host.ResourcesPath = dir;
            Host.BuildScene("[ { 'name': 'HSM', 'components': [ { 'type': 'HSMStateLogger' } ], 'children': [ { 'name': 'Loader', 'components': [ { 'type': 'HSMLoader', 'fields': { " +
                "'m_rootStateAsset': 'States/Root', 'm_hsmContext': { 'm_controllerRoot': '#', 'm_stateMachineListener': '#:HSMStateLogger', 'm_statePath': 'States', 'm_logicPath': 'Logic' } } } ] } ] } ]");
            game.Frames(3);
            Assert.Contains("HSM enter Root/W", game.Output);

            UICamera.Tap(GameObject.Find("Next"));
            game.Frames(2);

            Assert.Contains("HSM exit Root/W", game.Output);
        }
    }
}
