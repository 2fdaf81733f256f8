using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

public class BundleTests
{
    // listed in StreamingAssets/BundlesManifest.xml, which the keeper stores under lower-cased paths
    private const string Track = "Bundles/Tracks/Silverstone.unity3d";

    private static int Count(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void ABundleRequestedTwiceIsDownloadedOnceFromTheManifestAndReleasedWithItsLastReference()
    {
        using (Game game = new Game(false))
        {
            game.TrackKey();
            IBundleReference first = BundleCache.RequestBundle(Track);
            IBundleReference second = BundleCache.RequestBundle(Track);
            game.Frames(8);

            Assert.True(first.IsReady && Application.CanStreamedLevelBeLoaded("Silverstone"));
            Assert.Same(first.Bundle, second.Bundle);
            Assert.Equal(1, Count(game.Output, "Start bundle download (cached): '"));

            BundleCache.ReleaseBundle(first);
            game.Frames(2);
            Assert.True(Application.CanStreamedLevelBeLoaded("Silverstone"));
            BundleCache.ReleaseBundle(second);
            game.Frames(2);
            Assert.False(Application.CanStreamedLevelBeLoaded("Silverstone"));
        }
    }

    [Fact]
    public void AListedBundleThatFailsToDownloadIsRetriedAndEndsInTheDownloadError()
    {
        string file = Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets", Track);
        Directory.Move(file, file + ".gone");
        try
        {
            using (Game game = new Game(false))
            {
                IBundleReference bundle = BundleCache.RequestBundle(Track);
                game.Frames(10);

                Assert.StartsWith("Couldn't open file", bundle.Error);
                Assert.Equal(2, Count(game.Output, "Retrying"));
                Assert.DoesNotContain("Exception", game.Output);
            }
        }
        finally
        {
            Directory.Move(file + ".gone", file);
        }
    }

    [Fact]
    public void AnEncryptedBundlePayloadIsDecryptedByEncryptionHelper()
    {
        using (Game game = new Game(false))
        {
            byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8 };
            Host.BuildScene("[ { 'name': 'Keys', 'components': [ { 'type': 'EncryptionHelper', 'fields': { 'Key': [1,2,3,4,5,6,7,8], 'IV': [1,2,3,4,5,6,7,8] } } ] } ]");
            MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry("Livery.txt").Open()))
            {
                writer.Write("red");
            }
            byte[] payload = zip.ToArray();
            string dir = Path.Combine(Host.PersistentDataPath, "Livery.unity3d");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "Bundle.bytes"), DES.Create().CreateEncryptor(key, key).TransformFinalBlock(payload, 0, payload.Length));
            File.WriteAllText(Path.Combine(dir, "ByndleDescraptor.prefab"), "{ 'components': [ { 'type': 'Decryptor', 'fields': { 'Size': " + payload.Length + " } } ] }");

            IBundleReference bundle = BundleCache.RequestBundle("file://" + dir);
            game.Frames(10);
            Assert.Equal("red", ((TextAsset)bundle.Bundle.Load("Livery")).text);
        }
    }

    [Fact]
    public void SceneManagerLoadsATrackSceneFromItsBundleAndReportsAMissingSceneOnce()
    {
        using (Game game = new Game(false))
        {
            game.TrackKey();
            TrackDefinition track = (TrackDefinition)Resources.Load("Tracks/Silverstone");
            Transform root = new GameObject("TrackRoot").transform;
            GameObject loaded = null;
            int errors = 0;
            track.Instantiate(root, (scene, parameters) => loaded = scene);
            SceneManager.Instance.RequestScene(new SceneManager.SceneLoadRequest
            {
                Description = new SceneDescription { Path = "Bundles/Tracks/Nowhere.unity3d", SceneName = "Nowhere" },
                OnError = (request, error) => errors++
            });
            game.Frames(20);

            Assert.Same(root, loaded.transform.parent);
            Assert.NotNull(loaded.transform.Find("Silverstone"));
            Assert.Null(Object.FindObjectOfType(typeof(F1SceneIndex)));
            Assert.Equal(1, errors);

            track.Track.Unload();
            game.Frames(2);
            Assert.False(Application.CanStreamedLevelBeLoaded("Silverstone"));
        }
    }
}
