namespace ZenvoRix {

    /// <summary>
    /// Tells raycasters how a collider's object is drawn, so the one drawn in front is hit first.
    /// </summary>
    public interface IDPRaycastReceiverSortingProxy {
        int GetSortingLayerValue();
        int GetOrderInLayer();
    }
}
