/*
 * Resolves where a character's asset bundle lives, loads it asynchronously, instantiates its main
 * asset as a child of this object and hands the instance's animator, audio and particle holders to
 * the sibling components. LazyInit subscribes to config changes and fills _assetUrl. Because
 * OnConfigDataChanged always leaves _assetUrl non-null, later LazyInit calls return early and the
 * handler is subscribed once. Load starts a coroutine only when IsOnDisk is true and nothing is
 * loaded or loading. Unload stops an in-flight load through the shared _loading and _loadingCo
 * fields, then reverses the wiring done by InitCharacter.
 */
using UnityEngine;
using System.Collections;

public class ARAssetLoader : MonoBehaviour
{
    [HideInInspector] public Transform AssetTransform;
    public string AssetBundleId;
    public bool BundledWithApp;

    private AssetBundle _bundle;
    private string _assetUrl;
    private bool _loading;
    private IEnumerator _loadingCo;

    public void LazyInit()
    {
        if (_assetUrl != null)
            return;

        Service<LegoConfigService>.I.ConfigDataChanged += OnConfigDataChanged;
        OnConfigDataChanged(Service<LegoConfigService>.I.configData);
    }

    public string GetAssetUrl()
    {
        if (_assetUrl == null)
            LazyInit();

        return _assetUrl;
    }

    public void OnConfigDataChanged(LegoConfigData data)
    {
        // The config key is the bundle id with an "android-" prefix. When the config has no link
        // for it, a local file name is built instead, e.g. id "robot" gives
        // "android-robot-v0.unity3d.xz".
        var key = "android-" + AssetBundleId;
        var url = data.GetAssetLink(key);
        if (string.IsNullOrEmpty(url))
        {
            url = key + "-v0.unity3d.xz";
        }

        _assetUrl = url;
    }

    public void Load(System.Action onFinishedLoading)
    {
        LazyInit();

        if (!IsOnDisk())
            return;

        if (IsLoaded() || _loading)
            return;

        // Bundles shipped with the app resolve to the streaming install path; downloaded ones
        // resolve to the regular install path.
        string installPath = BundledWithApp ? NativeDownload.GetInstallStreamingPath(GetAssetUrl()) : NativeDownload.GetInstallPath(GetAssetUrl());
        Debug.Log(installPath);
        _loadingCo = Co_LoadBundleAsync(installPath, onFinishedLoading);
        Service<CoroutineService>.I.StartCoroutine(_loadingCo);
    }

    public void Unload()
    {
        LazyInit();

        // A pending load is cancelled first so its coroutine cannot instantiate the character
        // after this teardown.
        if (_loading && _loadingCo != null)
        {
            Service<CoroutineService>.I.StopCoroutine(_loadingCo);
            _loading = false;
        }

        // DeinitCharacter must run before the instance is destroyed, because it reads the
        // AnimatorController from AssetTransform.
        DeinitCharacter();

        if (AssetTransform != null)
            Destroy(AssetTransform.gameObject);

        // Unload(true) also releases the objects loaded from the bundle.
        if (_bundle != null)
            _bundle.Unload(true);
    }

    public void DeleteBundle()
    {
        LazyInit();

        if (IsLoaded())
            Unload();

        // Only downloaded bundles are deleted; bundles shipped with the app stay.
        if (!BundledWithApp)
            NativeDownload.DeleteDownload(GetAssetUrl());
    }

    IEnumerator Co_LoadBundleAsync(string installPath, System.Action onFinishedLoading)
    {
        _loading = true;

        if (!BundledWithApp)
            installPath = "file:///" + installPath;

        using (WWW www = new WWW(installPath))
        {
            yield return www;

            // On error the flag is cleared and onFinishedLoading is not called, so the caller is
            // never told about a failed load.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                _loading = false;
                yield break;
            }

            _bundle = www.assetBundle;
            // The character is built inside the using block, while the WWW object is still valid.
            InitCharacter(www.assetBundle.mainAsset);
        }

        _loading = false;

        onFinishedLoading();
    }

    void InitCharacter(Object loadedCharacter)
    {
        // The instance takes the asset's name, so it drops the "(Clone)" suffix that Instantiate
        // adds.
        var prefab = Instantiate(loadedCharacter) as GameObject;
        prefab.name = loadedCharacter.name;
        AssetTransform = prefab.transform;
        AssetTransform.SetParent(transform);

        var arCharDesc = GetComponent<ARCharacter>();

        var controller = GetComponent<AnimatorController>();
        if (controller != null)
        {
            arCharDesc.animController = CopyComponent.Move(controller, prefab);
            arCharDesc.animator = prefab.GetComponent<Animator>();
        }

        var audioCtrl = GetComponent<AudioController>();
        if (audioCtrl != null)
        {
            audioCtrl.holder = prefab.GetComponent<AudioHolder>();
        }

        var particleController = GetComponent<ParticleController>();
        if (particleController != null)
        {
            particleController.holder = prefab.GetComponent<ParticleHolder>();
        }

        arCharDesc.animController.OnLoadedFromBundle();

        // The instance is activated only after all components point at it.
        prefab.SetActive(true);
    }

    void DeinitCharacter()
    {
        if (AssetTransform == null)
            return;
            
        // The controller returned from the instance is passed back to this object before Unload
        // destroys the instance; the audio and particle holders are cleared.
        var controller = AssetTransform.GetComponent<AnimatorController>();
        var arCharDesc = GetComponent<ARCharacter>();
        arCharDesc.animController = CopyComponent.Move(controller, gameObject);

        var audioCtrl = GetComponent<AudioController>();
        if (audioCtrl != null)
        {
            audioCtrl.holder = null;
        }

        var particleController = GetComponent<ParticleController>();
        if (particleController != null)
        {
            particleController.holder = null;
        }
    }

    /// <summary>
    /// Counts as present when an instance exists or the bundle ships with the app. Otherwise it
    /// needs a non-empty URL, Installed status and an existing file.
    /// </summary>
    public bool IsOnDisk()
    {
        if (AssetTransform != null)
            return true;

        if (BundledWithApp)
            return true;

        if (string.IsNullOrEmpty(GetAssetUrl()))
            return false;

        if (NativeDownload.GetStatus(GetAssetUrl()) != NativeDownload.Status.Installed)
            return false;

        var path = NativeDownload.GetInstallPath(GetAssetUrl());
        Debug.Log("PATH: " + path);
        if (!System.IO.File.Exists(path))
            return false;

        return true;
    }

    public bool IsLoaded()
    {
        return AssetTransform != null;
    }
}
