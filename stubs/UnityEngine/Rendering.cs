// Stand-in for Unity's Renderer, MeshRenderer, SpriteRenderer and Material: they keep the state the
// scripts set (material texture, sprite colour); nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;

        // Unity gives each renderer its own copy on first use; one material a renderer here.
        public Material material => sharedMaterial ??= new Material();
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
