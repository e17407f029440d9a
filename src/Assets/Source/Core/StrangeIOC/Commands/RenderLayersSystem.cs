using Entitas;

namespace Alsanor.Hex4
{
	// Shows an item's layer (the BoardItemLayer at cid) on its view once it is marked with CId.UpdateLayer.
	public class RenderLayersSystem : Hex4System
	{
		public int cid { get; set; }

		public int[] typeIds { get; set; }

		protected override int[] GetTypeIds()
		{
			return typeIds;
		}

		protected override void Process(Entity item)
		{
			IComponentView view = item.GetComponent<ViewComponent>(CId.ViewComponent).view;
			if (view == null)
			{
				return;
			}

			BoardItemLayer layer = item.GetComponent<BoardItemLayer>(cid);
			view.UpdateLayer((int)layer.id, layer.spriteId, layer.id.ToString(), layer.cullingLayer, layer.color);
			item.RemoveComponent(CId.UpdateLayer);
		}
	}
}
