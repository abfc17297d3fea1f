/*
 * Adds nothing to Window; it only gives notification windows their own component type.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.UI.Windows
{
	public class NotificationWindow : Window
	{
	}
}
