// Whether a car may open its DRS; a car without the DRS component stays NoDRSComponentAttached.
public enum DRSState
{
    Unavailable,
    Available,
    NoDRSComponentAttached,
}
