/*
 * Paints the first four vertices of this object's mesh alternately with the start and end colors
 * to form a gradient. Any other vertices stay transparent black, and the mesh needs at least four.
 */
using UnityEngine;

public class GradientBackground : MonoBehaviour
{
    [SerializeField]
    private Color startColor, endColor;

    void Start()
    {
        Mesh mesh = this.GetComponent<MeshFilter>().mesh;
        Color[] colors = new Color[mesh.vertices.Length];

        colors[0] = startColor;
        colors[1] = endColor;
        colors[2] = startColor;
        colors[3] = endColor;

        mesh.colors = colors;
    }
}
