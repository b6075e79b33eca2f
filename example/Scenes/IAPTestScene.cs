/*
 * Builds the IAP test screen: SceneKit makes an IAPTestManager root, Store gets metadata for that
 * manager's ProductId, and four buttons call Buy, Restore and BackToMain on the manager, or the
 * Reload button's own LoadIAPTestScene.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>The IAP test screen: the log text, Buy, Restore, Back (to Main) and Reload (this screen again).</summary>
    public static class IAPTestScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<IAPTestManager>("IAPTest");
            Store.SetMetadata(manager.ProductId, "1,99 €", "Full version", "The whole town", "EUR", 1.99m);
            manager.LogText = SceneKit.Ui("LogText", manager, 0, 80, 900, 520, false).gameObject.AddComponent<Text>();
            // The log takes no raycasts, so taps over its area pass through to whatever lies
            // below.
            manager.LogText.raycastTarget = false;
            SceneKit.Button("Buy", manager, -330, -300, manager.Buy, 200, 90);
            SceneKit.Button("Restore", manager, -110, -300, manager.Restore, 200, 90);
            SceneKit.Button("Back", manager, 110, -300, manager.BackToMain, 200, 90);
            var reload = SceneKit.Ui<IAPTestButton>("Reload", manager, 330, -300, 200, 90);
            SceneKit.OnClick(reload, reload.LoadIAPTestScene);
        }
    }
}
