using UnityEngine;

namespace HSMEditor
{
	public interface IEditorPositioned
	{
		Vector2 Position { get; set; }
	}
}
