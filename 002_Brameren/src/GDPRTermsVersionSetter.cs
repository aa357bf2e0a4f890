/*
 * Sets the GDPR terms version once per run through a static flag, then destroys its own GameObject
 * either way.
 */
using UnityEngine;
using Brameren;

public class GDPRTermsVersionSetter : MonoBehaviour
{
    private static bool didSetTermsVersion = false;

    void Awake()
    {
        if(didSetTermsVersion == false)
        {
            GDPRHelper.SetLatestTermsVersion(1);
            didSetTermsVersion = true;
        }

        GameObject.Destroy(this.gameObject);
    }
}
