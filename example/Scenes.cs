/*
 * Registers four scene builders under the names Host loads them by, and each builder makes its
 * root objects in code. Every builder starts from UIRoot, a "UI Root" object with a child "Camera"
 * that carries a Camera and a UICamera. Logo adds an empty parent plus the Logo component, UI adds
 * UIManager, LoadingScreen builds its sprites and label before adding Loading, and Shooting2D adds
 * a follow camera, LevelManager and FontCreate.
 */
using UnityEngine;

/// <summary>
/// The four scenes of the build list, as the host builds their root objects (the engine's scene
/// files are not part of the scripts): Logo, Loading, UI and Shooting2D.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("Logo", Logo);
        Host.RegisterScene("Loading", LoadingScreen);
        Host.RegisterScene("UI", UI);
        Host.RegisterScene("Shooting2D", Shooting2D);
    }

    /// <summary>The NGUI root with its camera (which the 3D buttons' rays start from).</summary>
    private static GameObject UIRoot()
    {
        GameObject root = new GameObject("UI Root");
        root.layer = LayerMask.NameToLayer("UI");
        GameObject cam = NGUITools.AddChild(root);
        cam.name = "Camera";
        cam.transform.localPosition = new Vector3(0, 0, -100);
        cam.AddComponent<Camera>();
        cam.AddComponent<UICamera>();
        return root;
    }

    private static void Logo()
    {
        GameObject root = UIRoot();
        NGUITools.AddChild(root).name = "MainMenuUIParent";
        root.AddComponent<Logo>();
    }

    private static void LoadingScreen()
    {
        GameObject root = UIRoot();
        GameObject screen = NGUITools.AddChild(root);
        screen.name = "LoadingScreen";
        // The four role sprites start inactive, so the host's Screen listing and NAME#N lookups
        // skip them until something shows one.
        for (int i = 1; i <= 4; i++)
        {
            GameObject role = NGUITools.AddChild(screen);
            role.name = "role" + i;
            role.AddComponent<UISprite>().spriteName = "loading_role" + i;
            role.SetActive(false);
        }
        GameObject bar = NGUITools.AddChild(screen);
        bar.name = "loading";
        UISprite sprite = bar.AddComponent<UISprite>();
        sprite.spriteName = "loading_bar";
        sprite.width = 20;
        GameObject label = NGUITools.AddChild(screen);
        label.name = "loadinglabel";
        label.AddComponent<UILabel>();
        Loading loading = screen.AddComponent<Loading>();
        // Listed bindings win in GameCtrlBase's lookup, so Set on "loading" writes the bar's width
        // through SetMember; a float is cut to its whole part, so 57.8 gives 57.
        loading.items.Add(new GameCtrlItem { name = "loading", target = sprite, member = "width" });
    }

    private static void UI()
    {
        UIRoot().AddComponent<UIManager>();
    }

    private static void Shooting2D()
    {
        UIRoot();
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        // The position is set before CameraFollowNew is added because its Awake keeps this y (0)
        // as the follow height.
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollowNew>();
        new GameObject("LevelManager").AddComponent<LevelManager>();
        new GameObject("FontCreate").AddComponent<FontCreate>();
    }
}
