/*
 * Limits clicks on an Image to its opaque pixels. As a canvas raycast filter, it maps each hit
 * point to a texel of the sprite's texture and accepts the hit only where alpha is above zero.
 * Sliced images keep their borders at pixel scale and stretch only the centre, while every other
 * image type scales the point linearly. If the texture cannot be read, that hit is rejected and
 * the component destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent (typeof(RectTransform))]
[RequireComponent (typeof(Image))]
public class CustomShapeButton : MonoBehaviour, ICanvasRaycastFilter
{
  private Image _image;
  private Sprite _sprite;



  void Start ()
  {
    _image = GetComponent<Image> ();
  }

  public bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera)
  {
    // Reads the sprite on every call, so a sprite swapped at runtime is tested correctly.
    _sprite = _image.sprite;

    RectTransform rt = (RectTransform)transform;

    // Convert the screen space point to a local point in the RectTransform
    Vector2 localPoint;
    RectTransformUtility.ScreenPointToLocalPointInRectangle (rt, sp, eventCamera, out localPoint);

    // Convert the local point to a normalized UV space in the RecTransform
    Vector2 normPoint = new Vector2 (localPoint.x + (rt.pivot.x * rt.rect.width), localPoint.y + (rt.pivot.y * rt.rect.height));

    Rect textureRect = _sprite.textureRect;
    Rect normRect = rt.rect;

    int x = 0;
    int y = 0;
    switch (_image.type) {
      case Image.Type.Simple:
      default:
        {
          // Scales linearly. For example, a 200-wide rect over a 64-wide texture rect at x 0, hit
          // 50 units from the left, gives 64*50/200 = 16.
          x = Mathf.FloorToInt (textureRect.x + textureRect.width * normPoint.x / normRect.width);
          y = Mathf.FloorToInt (textureRect.y + textureRect.height * normPoint.y / normRect.height);
        }
        break;

      case Image.Type.Sliced:
        {
          Vector4 border = _sprite.border;

          // Find the relative position of the point to the texture rect
          if (normPoint.x < border.x) {
            x = Mathf.FloorToInt (textureRect.x + normPoint.x);
          }
          else if (normPoint.x > normRect.width - border.z) {
            // In the right border, the distance from the rect's right edge is measured back from
            // the texture rect's right edge, unscaled.
            x = Mathf.FloorToInt (textureRect.x + textureRect.width - (normRect.width - normPoint.x));
          }
          else {
            // In the centre, the point's position between the borders is scaled to the texture's
            // centre span. For example, with borders of 10, rect width 200 and texture width 60, a
            // point at 105 maps to 10 + 95/180*40 ≈ 31.1, which floors to 31.
            x = Mathf.FloorToInt (textureRect.x + border.x + ((normPoint.x - border.x) / (normRect.width - border.x - border.z) * (textureRect.width - border.x - border.z)));
          }
          if (normPoint.y < border.y) {
            y = Mathf.FloorToInt (textureRect.y + normPoint.y);
          }
          else if (normPoint.y > normRect.height - border.w) {
            y = Mathf.FloorToInt (textureRect.y + textureRect.height - (normRect.height - normPoint.y));
          }
          else {
            y = Mathf.FloorToInt (textureRect.y + border.y + ((normPoint.y - border.y) / (normRect.height - border.y - border.w) * (textureRect.height - border.y - border.w)));
          }
        }
        break;
    }

    // GetPixel throws a UnityException when the texture is not readable.
    try {
      Color color = _sprite.texture.GetPixel (x, y);
      return color.a > 0;
    }
    catch (UnityException e) {
      Debug.LogError ("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'\n" + e);
      // Removing the filter means later hits on this Image are no longer tested against alpha.
      Destroy (this);
      return false;
    }
  }
}
