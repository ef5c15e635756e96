/*
 * Applies the Inspector-set sorting layer and order to this renderer at Start.
 */
using UnityEngine;

namespace quadelia
{
	public class SetSortingLayer : MonoBehaviour
	{
	
		
	
		public string LayerName;
		public int OrderInLayer;
	
		void Start()
		{
			renderer.sortingLayerName = LayerName;
			renderer.sortingOrder = OrderInLayer;
		}

	}
}
