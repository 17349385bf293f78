/*
 * Shows one sprite at a time on this object's Image and cycles through the serialized list,
 * wrapping at both ends. Start picks a random first sprite. After that, Update steps on arrow keys
 * and Arrow clicks call ArrowLeft or ArrowRight, all moving the shared spriteIndex.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CartoonLocalizationIcons {
    [HelpURL("https://assetstore.unity.com/packages/slug/225618")]
    public class FlagController : MonoBehaviour {
        [SerializeField] Sprite[] sprites;

        Image image;

        int spriteIndex;

        public void ArrowLeft() {

            spriteIndex--;

            // Wraps from first to last: with 3 sprites, 0 becomes -1, then 2.
            if (spriteIndex < 0) {
                spriteIndex = sprites.Length - 1;
            }

            image.sprite = sprites[spriteIndex];
        }

        public void ArrowRight() {

            spriteIndex++;

            if (spriteIndex == sprites.Length) {
                spriteIndex = 0;
            }
            image.sprite = sprites[spriteIndex];

        }

        /// <summary>
        /// Sets image, which ArrowLeft and ArrowRight need.
        /// </summary>
        void Start() {
            image = GetComponent<Image>();
            // The int overload excludes the upper bound, so this gives 0 to Length-1.
            spriteIndex = Random.Range(0,sprites.Length);
            image.sprite = sprites[spriteIndex];
        }

        // Update is called once per frame
        void Update() {
            if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                ArrowLeft();
            } else if (Input.GetKeyDown(KeyCode.RightArrow)) {
                ArrowRight();
            }
        }
    }
}
