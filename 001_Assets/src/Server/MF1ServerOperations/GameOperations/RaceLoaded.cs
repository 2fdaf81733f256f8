namespace MF1ServerOperations.GameOperations
{
    using Network;
    using Network.Operations;
    using Network.Sataserver;
    using Master.Operations;

    class RaceLoaded
    {
    }
}
