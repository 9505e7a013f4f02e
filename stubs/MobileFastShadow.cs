// Stand-in for the mobile fast shadow renderer (taecg.tools.mobileFastShadow.MobileFastShadow): a plain
// holder of the object its shadow follows; nothing is rendered.
using UnityEngine;

namespace taecg.tools.mobileFastShadow
{
    public class MobileFastShadow : MonoBehaviour
    {
        public GameObject FollowTarget;
    }
}
