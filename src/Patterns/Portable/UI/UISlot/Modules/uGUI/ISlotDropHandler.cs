namespace  Patterns.Portable.UI.UISlot.Modules.uGUI
{
    /// <summary>
    /// Receives a slot dragged onto another slot.
    /// </summary>
    public interface ISlotDropHandler
    {
        void HandleDrop(SimpleUISlot dragObject, SimpleUISlot dropObject);
    }
}
