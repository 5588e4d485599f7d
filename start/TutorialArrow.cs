using System.Linq;
using FullMetalMonsters.Meta;
using UnityEngine;
using UnityWeld.Binding;

namespace Start
{
    /// <summary>
    /// The tutorial's arrow as the player sees it: the control that it rests on while it shows,
    /// found by its place on the screen, and a tap there.
    /// </summary>
    [Binding]
    public class TutorialArrow : MonoBehaviour
    {
        private TutorialElement Target => GetComponentInParent<TutorialHUD>().ShowTutorialArrow
            ? FindObjectsOfType<TutorialElement>().FirstOrDefault(e => e.transform.position == transform.position)
            : null;

        /// <summary>The control under the arrow, as its parent's and its own name.</summary>
        [Binding]
        public string PointsAt => Target == null ? null : $"{Target.transform.parent.name}/{Target.name}";

        /// <summary>The pointer going down on the control under the arrow.</summary>
        [Binding]
        public void Tap()
        {
            Target.OnPointerDown(null);
        }
    }
}
