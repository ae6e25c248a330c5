/*
 * Two stages of a distance transform job: Processing (0) and Completed (1).
 */
using UnityEngine;


namespace TMPro
{

    public enum Compute_DistanceTransform_EventTypes { Processing = 0, Completed = 1 }

}
