/*
 * A platform that needs no setup of its own; its supports do the work.
 */
using UnityEngine;

namespace FenbeTec
{
    public class PriledexNativeAdsPlatform : BaseAdsPlatform
    {

        protected override void InitializePlatform() { }

    }

}
