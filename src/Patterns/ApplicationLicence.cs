/*
 * Holds two lists, one of allowed installer package names and one of application bundle
 * identifiers, and reads the application's install mode when the component starts.
 */
using UnityEngine;

namespace Patterns
{
    public class ApplicationLicence : MonoBehaviour
    {
        readonly string[] AvalibleInstallers =
        {
            "com.android.vending",
            "de.androidpit.app"
        };
        readonly string[] AvalibleBundles =
        {
            "com.solmera.survival_island_evolve_clans",
            "com.torbedex.survival.clans"
        };

        void Start()
        {
            ApplicationInstallMode appMode = Application.installMode;
            
        }
    }
}
