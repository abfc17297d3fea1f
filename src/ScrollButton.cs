/*
 * A button that makes the current player character cast its scroll on each click. The handler is
 * attached in Awake and removed in OnDestroy.
 */
using Assets.Scripts.UI.Components;

public class ScrollButton : ButtonComponent
{
    protected override void Awake()
    {
        base.Awake();
        Click += OnClick;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Click -= OnClick;
    }


    private void OnClick(ButtonComponent buttonComponent)
    {
        GameController.PlayerCharacter.CastSCroll();
    }
}
