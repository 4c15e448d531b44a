/*
 * A concrete UIController that adds no members of its own.
 */
using Patterns.Portable.UI.UIController;

namespace Game.UI
{
	public class SimpleUIController : UIController
	{
	}
}
