/*
 * Text binding that squeezes its mesh horizontally whenever the bound text would render wider than
 * a reference string, keeping y and z scale.
 */
namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dTextFixedWidthBinding : tk2dTextBinding
    {

        public string fixedWidthText;
        private UnityEngine.Vector3 initialScale;

        public override void Init()
        {
            base.Init();
            // Init must run before Set, because Set resets the mesh to this captured scale.
            initialScale = textMesh.scale;
        }

        public override void Set(object value)
        {
            base.Set(value);
            // Each text is fitted from the scale the mesh started with.
            textMesh.scale = initialScale;

            float fixedWidth = textMesh.GetEstimatedMeshBoundsForString(fixedWidthText).size.x;
            float currentWidth = textMesh.GetEstimatedMeshBoundsForString(textMesh.text).size.x;

            if (currentWidth > fixedWidth)
            {
                var scale = textMesh.scale;
                // Example: the reference is 100 wide, the text is 125 wide and the start x scale
                // is 1. The result is 1 * 100 / 125 = 0.8.
                var newScale = scale.x * (fixedWidth / currentWidth);
                textMesh.scale = new UnityEngine.Vector3(newScale, scale.y, scale.z);
            }
        }
    }
}
