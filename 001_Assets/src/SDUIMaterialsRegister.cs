/// <summary>
/// The UI materials of the standard-definition atlases, whose textures can be unloaded to free memory.
/// </summary>
public static class SDUIMaterialsRegister
{
    public static void UnloadTextures()
    {
        // no standard-definition UI material is registered in this build: there is nothing to unload
    }
}
