using System.Collections.Generic;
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
}
