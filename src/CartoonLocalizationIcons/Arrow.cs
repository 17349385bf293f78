/*
 * Turns a pointer click on this object into one step of the linked FlagController: backward for
 * Left, forward for Right.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace CartoonLocalizationIcons {

    [HelpURL("https://assetstore.unity.com/packages/slug/225618")]
    public class Arrow : MonoBehaviour,IPointerClickHandler  {
        [SerializeField] FlagController flagController;

        [SerializeField]
        ArrowType arrowType;

        /// <summary>
        /// Set per instance in the Inspector, and read on each click to decide which way the flags
        /// move.
        /// </summary>
        enum ArrowType {
            Left, Right
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (arrowType == ArrowType.Left) {
                flagController.ArrowLeft();
            } else if (arrowType == ArrowType.Right) {
                flagController.ArrowRight();
            }
        }
    }
}
