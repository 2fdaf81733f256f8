// A car visual effect that ParticleEffects switches on and off (particles, trails, jets).
public interface IVFX
{
    void Activate();

    // immediate: stop at once rather than letting the effect fade out.
    void Deactivate(bool immediate);
}
