/*
 * Builds the Intro scene in code: a "UI Root" tree of named child objects, with IntroManager and
 * GDPRController added and their fields filled in. The root stays inactive while it is wired, and
 * Build activates it only at the end. GDPRController shares IntroManager's loading UI, and the
 * scene object, IntroManager and GDPRController all hold the same GDPRController.
 */
using UnityEngine;

/// <summary>
/// The host's part for the Intro scene: its objects as the scene file would hold them, with
/// IntroManager and GDPRController on them and their fields set. Build activates the scene.
/// </summary>
public class IntroScene
{
    public GameObject root;
    public IntroManager introManager;
    public GDPRController gdprController;

    public static IntroScene Build()
    {
        IntroScene scene = new IntroScene();
        scene.root = new GameObject("UI Root");
        // While the root is inactive, Unity holds back Awake and OnEnable on every component added
        // below until the root is activated, so those components find their fields already set.
        scene.root.SetActive(false);

        GameObject introObject = Child(scene.root, "IntroManager");
        IntroManager intro = scene.introManager = introObject.AddComponent<IntroManager>();
        intro.uiRoot = scene.root.AddComponent<UIRoot>();
        intro.versionLabel = Child(scene.root, "VersionLabel").AddComponent<UILabel>();
        intro.topRightAnchor = Child(scene.root, "TopRightAnchor").AddComponent<UIAnchor>();
        intro.loadingUI = Child(scene.root, "LoadingUI");
        intro.companyLogo = Child(scene.root, "CompanyLogo");

        intro.applyTextDialog = Child(scene.root, "ApplyTextDialog");
        // Each check box gets a "Selected" child. Both children and the dialog are switched off
        // below, so the dialog starts hidden with neither box showing as selected.
        intro.topSelected = Child(Child(intro.applyTextDialog, "TopCheckBox"), "Selected");
        intro.bottomSelected = Child(Child(intro.applyTextDialog, "BottomCheckBox"), "Selected");
        intro.topSelected.SetActive(false);
        intro.bottomSelected.SetActive(false);
        intro.applyTextDialog.SetActive(false);

        intro.introGruop = Child(scene.root, "IntroGroup");
        Child(intro.introGruop, "TitleLabel");
        GameObject logo = Child(intro.introGruop, "Logo");
        Child(logo, "BallSprite (1)");
        Child(logo, "TitleLabel");
        Child(logo, "TitleLabel (2)").AddComponent<UILabel>();
        Child(logo, "SubTitle_AOS").AddComponent<UILabel>();

        GameObject gdprObject = Child(scene.root, "GDPRController");
        // This one component is stored in three places: on the scene object, on IntroManager, and
        // in the local variable used to fill its fields.
        GDPRController gdpr = scene.gdprController = intro.gdprController = gdprObject.AddComponent<GDPRController>();
        gdpr.debugLabel = Child(gdprObject, "DebugLabel").AddComponent<UILabel>();
        gdpr.introGDPRCheckObject = Child(gdprObject, "IntroGDPRCheck");
        gdpr.settingGDPRCheckObject = Child(gdprObject, "SettingGDPRCheck");
        gdpr.settingGDPRAppCloseObject = Child(gdprObject, "SettingGDPRAppClose");
        gdpr.loadingUI = intro.loadingUI;
        gdpr.introCloseButton = Child(gdpr.introGDPRCheckObject, "CloseButton");
        gdpr.settingCloseButton = Child(gdpr.settingGDPRCheckObject, "CloseButton");

        // Activating the root last is what lets both components first wake up with all their
        // fields in place.
        scene.root.SetActive(true);
        return scene;
    }

    /// <summary>
    /// The child is created active. It only counts as active in the hierarchy once every parent up
    /// to the root is active.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
