using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Raytrace.GameInput
{
    /// <summary>
    /// A tap on the floor rotates the mirror on that tile, or places one on a free tile.
    /// </summary>
    public class GestureTap : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            var pos = eventData.pointerCurrentRaycast.worldPosition;
            Tile tile;
            // Taps off the board are ignored.
            if (!Level.Instance.Grid.Tiles.TryGetValue(pos, out tile))
            {
                return;
            }
            var mirror = tile.Values.Select(g => g.GetComponent<Mirror>()).FirstOrDefault(m => m);
            if (mirror)
            {
                mirror.OnClick(eventData);
                return;
            }
            Level.Instance.PlaceMirror(pos);
        }
    }
}
