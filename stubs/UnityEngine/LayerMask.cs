// Stand-in for UnityEngine.LayerMask (Unity's layer bit mask and the project's layer names).
// The names are a small fixed table: Unity's built-in layers plus the project layers that the code names.

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] layerNames = new string[32];

		static LayerMask()
		{
			layerNames[0] = "Default";
			layerNames[1] = "TransparentFX";
			layerNames[2] = "Ignore Raycast";
			layerNames[4] = "Water";
			layerNames[8] = "Pawn";			// Tweakables.layerPawn
			layerNames[9] = "Floor";		// GameController.ConvertToFloor raycasts mask 512
			layerNames[10] = "TopGUI";
			layerNames[11] = "Tutos";
			layerNames[12] = "RefillPawn1";
		}

		private int mMask;

		public int value
		{
			get { return mMask; }
			set { mMask = value; }
		}

		public static implicit operator int(LayerMask mask) { return mask.mMask; }
		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.mMask = intVal;
			return mask;
		}

		// -1 when no layer has that name, as Unity answers.
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < layerNames.Length; i++)
			{
				if (layerNames[i] != null && layerNames[i] == layerName)
				{
					return i;
				}
			}
			return -1;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= layerNames.Length)
			{
				return "";
			}
			return layerNames[layer] ?? "";
		}
	}
}
