using System.Collections.Generic;
using System.IO;
using Elvevik.iAP;
using UnityEngine;
using Xunit;

public class StoreAndSDKTests
{
    public class Shop : HSMStateBehaviour, IPurchaseDataContext
    {
        public string ProductIdentifier
        {
            get { return "team_pack"; }
        }
    }

    public class Receiver : MonoBehaviour
    {
        public string Got;

        private void OnResult(string json)
        {
            Got = json;
        }
    }

    // Root (a Shop) runs PurchaseProduct, whose success exit leads to Bought and its fail exit to Failed.
    private static void RunPurchase(Game game)
    {
        string dir = Path.Combine(Host.PersistentDataPath, "Resources");
        Directory.CreateDirectory(Path.Combine(dir, "States"));
        Directory.CreateDirectory(Path.Combine(dir, "Logic"));
        File.WriteAllText(Path.Combine(dir, "States", "Purchase.xml"), "<HSMState Name='Purchase' GUIDString='Purchase' EntryCount='1' ExitCount='3'><LogicLink>Purchase</LogicLink></HSMState>");
        File.WriteAllText(Path.Combine(dir, "States", "End.xml"), "<HSMState Name='End' GUIDString='End' EntryCount='1' ExitCount='1' />");
        File.WriteAllText(Path.Combine(dir, "States", "Root.xml"),
            "<HSMState Name='Root' GUIDString='Root' EntryCount='1' ExitCount='1'><LogicLink>Shop</LogicLink>" +
            "<EntryLinks><HSMLink SourcePoint='0' DestPoint='0' DestinationEntity='r/P' /></EntryLinks><ChildDefinitions>" +
            "<HSMStateRef Name='P' GUIDString='r/P' ReferenceEntityGUID='Purchase'><ExitLinks><HSMLink SourcePoint='0' DestPoint='0' DestinationEntity='r/Bought' />" +
            "<HSMLink SourcePoint='2' DestPoint='0' DestinationEntity='r/Failed' /></ExitLinks></HSMStateRef>" +
            "<HSMStateRef Name='Bought' GUIDString='r/Bought' ReferenceEntityGUID='End' /><HSMStateRef Name='Failed' GUIDString='r/Failed' ReferenceEntityGUID='End' />" +
            "</ChildDefinitions></HSMState>");
        File.WriteAllText(Path.Combine(dir, "Logic", "Purchase.prefab"), "{ 'name': 'Purchase', 'components': [ { 'type': 'PurchaseProduct' } ] }");
        File.WriteAllText(Path.Combine(dir, "Logic", "Shop.prefab"), "{ 'name': 'Shop', 'components': [ { 'type': 'StoreAndSDKTests+Shop' } ] }");
        Host.ResourcesPath = dir;
        Store.Instance.Initialise(new List<Store.Product> { new Store.Product { ProductIdentifier = "team_pack" } });

        Host.BuildScene("[ { 'name': 'HSM', 'components': [ { 'type': 'HSMStateLogger' } ], 'children': [ { 'name': 'Loader', 'components': [ { 'type': 'HSMLoader', 'fields': { " +
            "'m_rootStateAsset': 'States/Root', 'm_hsmContext': { 'm_controllerRoot': '#', 'm_stateMachineListener': '#:HSMStateLogger', 'm_statePath': 'States', 'm_logicPath': 'Logic' } } } ] } ] } ]");
        game.Frames(4);
    }

    private static List<Store.TransactionResult> Restore()
    {
        List<Store.TransactionResult> restored = new List<Store.TransactionResult>();
        Store.Instance.TransactionFinished += t => restored.Add(t.Result);
        Store.Instance.RestoreCompletedTransactions();
        return restored;
    }

    [Fact]
    public void AnUnpaidPurchaseLeavesByTheFailExitAndNothingIsRestored()
    {
        using (Game game = new Game(false))
        {
            RunPurchase(game);

            Assert.Contains("HSM enter Root/Failed", game.Output);
            Assert.Contains("purchase of 1 x team_pack: refused", game.Output);
            Assert.Empty(Restore());
        }
    }

    [Fact]
    public void APaidPurchaseLeavesByTheSuccessExitAndIsRestored()
    {
        using (Game game = new Game(false))
        {
            BillingService.MarkPaid("team_pack");
            RunPurchase(game);

            Assert.Contains("HSM enter Root/Bought", game.Output);
            Assert.Equal(new[] { Store.TransactionResult.Succeeded }, Restore());
        }
    }

    [Fact]
    public void AProductMarkedPaidUnlocksItsTeamsChallenges()
    {
        using (Game game = new Game())
        {
            game.ToMenu();
            Challenge beta = Resources.Load<Challenge>("ChallengeContext/Challenges/beta_02");
            Assert.False(beta.IsUnlocked(0, 0));

            BillingService.MarkPaid("unlock_team_beta_challenges");
            Store.Instance.PurchaseProduct(Store.Instance.Products.Find(p => p.ProductIdentifier == "unlock_team_beta_challenges"), 1);

            Assert.True(beta.IsUnlocked(0, 0));
            Assert.False(Resources.Load<Challenge>("ChallengeContext/Challenges/alpha_03").IsUnlocked(0, 0));
            UserProfile.ClearOwnedItems();
        }
    }

    [Fact]
    public void ANativeCallbackIsRelayedToItsReceiverWithTheCallersId()
    {
        using (Game game = new Game(false))
        {
            Receiver receiver = new GameObject("Receiver", typeof(Receiver)).GetComponent<Receiver>();
            SenderData sender = UNPlugins.GetSenderData(receiver.gameObject, "OnResult", "42");
            // the native side answers with {"<UnityCallerID>":<result>} to UnitySenderObject's UnityCalbackMessage
            GameObject.Find(sender.UnitySenderObject).SendMessage(sender.UnityCalbackMessage, "{\"" + sender.UnityCallerID + "\":{\"ok\":true}}");

            Assert.Equal("{\"42\":{\"ok\":true}}", receiver.Got);
        }
    }

    [Fact]
    public void TheSDKStartInitialisesEachService()
    {
        using (Game game = new Game())
        {
            game.Frames(3);

            foreach (string service in new[] { "Chartboost: started", "FlurryAndroid: session started", "Registration successful", "IAPVerification: started", "Tapjoy: connected" })
            {
                Assert.Contains(service, game.Output);
            }
        }
    }

    [Fact]
    public void PushRegistrationRunsTheGamesCallbackWhichKeepsTheIdAndSendsItToThePushServer()
    {
        using (Game game = new Game())
        {
            string received = null;
            System.Action<string> onReceived = id => received = id;
            PushNotificationManager.OnRegistrationIdReceived += onReceived;
            game.Frames(3);
            PushNotificationManager.OnRegistrationIdReceived -= onReceived;

            Assert.Equal("local-" + System.Environment.MachineName, received);
            Assert.Equal(received, PushNotificationManager.GetGcmRegistrationId());
            Assert.Contains("WWW error! : Could not resolve host", game.Output); // its request to the push server, with no network
        }
    }
}
