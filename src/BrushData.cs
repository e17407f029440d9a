/*
 * Holds one editor brush's settings; the char fields default to '1' for hitpoints and '-' for
 * color and options.
 */
namespace Alsanor.Hex4 {

	public class BrushData {

		public LayerId layerId;
		public string typeId;
		public string spriteId;
		public string editor_spriteId;
		public char hitpoints = '1';
		public char color = '-'; 
		public char options = '-';
		
		public override string ToString () {
			return string.Format ("[BrushData: layerId={0} typeId={1} spriteId={2}", layerId, typeId, spriteId);
		}

	}
}
