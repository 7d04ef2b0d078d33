/*
 * Overrides the material's render queue with the configured value once at Start, changing its draw
 * order.
 */
using UnityEngine;

namespace Gamekit2D
{
    public class SetMaterialRenderQueue : MonoBehaviour
    {      
        public Material material;
        public int queueOverrideValue;

        void Start()
        {            
            material.renderQueue = queueOverrideValue;
        }
    }
}
