using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ModalTests
{
    // a transition that takes two frames, and notes the state of the modal when the modal binds it
    public class TwoFrameTransition : MonoBehaviour, ITransitionInterface
    {
        public static List<ModalSystem.ModalState> BoundIn = new List<ModalSystem.ModalState>();
        private int m_frames = -1;

        private void BindModalInstance(IScreenModalInstance instance)
        {
            BoundIn.Add(((IClientModalInstance)instance).State);
            instance.TransitionOnInterface = this;
            instance.TransitionOffInterface = this;
        }

        public void BeginTransition() { m_frames = 2; }

        public bool IsDone() { return m_frames == 0; }

        private void Update() { if (m_frames > 0) { m_frames--; } }
    }

    private static GameObject Dialog()
    {
        GameObject dialog = Object.Instantiate(Resources.Load("UI/GenericDialog")) as GameObject;
        dialog.AddComponent<TwoFrameTransition>();
        Object.Destroy(dialog);
        return dialog;
    }

    [Fact]
    public void ADialogPassesItsStatesAndIsDismissedWithItsDataByATap()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            TwoFrameTransition.BoundIn.Clear();
            object dismissedWith = null;
            MessageBox.MessageBoxData data = new MessageBox.MessageBoxData { Title = "id_error", Body = "id_network_not_available", Dismiss = "id_okay" };
            IClientModalInstance dialog = ModalSystem.ShowModalDialog(Dialog(), ModalSystem.ModalPriority.URGENT, data, (i) => dismissedWith = i.ProvidedDismissData);

            List<ModalSystem.ModalState> seen = new List<ModalSystem.ModalState>();
            for (int i = 0; i < 12; i++)
            {
                if (i == 5)
                {
                    UICamera.Tap(dialog.UIRoot.transform.Find("DismissButton").gameObject);
                }
                game.Frames(1);
                if (!seen.Contains(dialog.State))
                {
                    seen.Add(dialog.State);
                }
            }

            Assert.Equal(new[] { ModalSystem.ModalState.PreStart }, TwoFrameTransition.BoundIn);
            Assert.Equal(new[] { ModalSystem.ModalState.TransitionOn, ModalSystem.ModalState.OnScreen, ModalSystem.ModalState.TransitionOff, ModalSystem.ModalState.Finished }, seen);
            Assert.Same(data, dismissedWith);
        }
    }

    [Fact]
    public void AHigherPriorityDialogSortsInFrontOfALowerOne()
    {
        using (Game game = new Game())
        {
            game.Frames(2);
            IClientModalInstance screen = ModalSystem.ShowModalDialog(Dialog(), ModalSystem.ModalPriority.Screen);
            IClientModalInstance error = ModalSystem.ShowModalDialog(Dialog(), ModalSystem.ModalPriority.Error);
            game.Frames(2);

            Assert.True(error.UIRoot.transform.position.z < screen.UIRoot.transform.position.z);
        }
    }
}
