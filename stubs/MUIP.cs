// Stand-in for Modern UI Pack's TooltipContent: ProcessExit hides the tooltip it shows.
using UnityEngine;

namespace Michsky.MUIP
{
    public class TooltipContent : MonoBehaviour
    {
        public GameObject tooltip;

        public void ProcessExit()
        {
            if (tooltip) tooltip.SetActive(false);
        }
    }
}
