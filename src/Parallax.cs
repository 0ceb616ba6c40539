/*
 * Moves each child layer against the camera's movement, divided by that layer's local z. It wraps
 * a layer by one width when the layer drifts half a width from its parent, so repeated strips loop
 * forever. Start captures the layers and camera, and LateUpdate feeds the movement since the last
 * frame to ParallaxScroll.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    [System.Serializable]
    public struct Layer
    {
        public Transform holder;
        public float origX;
        public float width;
    }

    protected Layer[] layers;

    protected Transform cam;
    protected Vector3 previousCamPos;

	protected virtual void Start ()
    {
        cam = Camera.main.transform;
        previousCamPos = cam.transform.position;
        layers = new Layer[transform.childCount];
        for (int i = 0; i < layers.Length; i++)
        {
            layers[i] = FillLayer(transform.GetChild(i));
        }
	}

    private Layer FillLayer(Transform t)
    {
        Layer l;
        l.holder = t;
        l.origX = t.position.x;
        l.width = 0;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            l.width += child.GetComponent<SpriteRenderer>().bounds.size.x;
        }

        // Halved, so two 20-unit sprites give a width of 20, the span of one copy.
        l.width /= 2;
        return l;
    }
	
	protected virtual void LateUpdate ()
    {
        ParallaxScroll(cam.position - previousCamPos);
        previousCamPos = cam.transform.position;
	}

    protected virtual void ParallaxScroll(Vector3 displacement)
    {
        for(int i=0; i<layers.Length; i++)
        {
            Layer layer = layers[i];
            // Layers at local z 0 are skipped, which also avoids a division by zero.
            if(layer.holder.localPosition.z == 0) continue;
            
            Vector3 offset = displacement / layer.holder.localPosition.z;
            layer.holder.position -= offset;
            float drift = -layer.holder.localPosition.x;
            // With width 8, a local x of -5 gives a drift of 5, which is at least 4, so the layer
            // moves +8 to x 3 and wraps back.
            if(Mathf.Abs(drift) >= layer.width / 2f)
            {
                layer.holder.position += new Vector3(layer.width * Mathf.Sign(drift), 0);
            }
        }
    }

    /// <summary>
    /// Applies the camera movement since the last frame immediately, outside the normal LateUpdate
    /// timing.
    /// </summary>
    public virtual void ForceUpdate() { LateUpdate(); }
}
