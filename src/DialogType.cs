namespace Order
{
    /// <summary>
    /// DialogWindow type codes. They are passed as ints, also as the message data that asks the
    /// margin and position screens to show a failed query.
    /// </summary>
    public enum DialogType
    {
        PendingOrders = 1,
        MarginRequirement = 2,
        OrderSpeedTimeout = 3,
        MarginRequirementFail = 4,
        OpenPositionFail = 5,
        ExecTimeOut = 6,
        MarginRequirementOutOfTime = 7,
        OpenPositionOutOfTime = 8,
        ShortSideCannotExercise = 9
    }

    public enum DIALOG
    {
        /// <summary>
        /// Shown after a failed price or quantity change: the OrderSpeedTimeout dialog, whose text
        /// says so.
        /// </summary>
        NO_SERVER_CONECTION = DialogType.OrderSpeedTimeout
    }

    /// <summary>
    /// Price colour codes, as Common.getColorType returns them.
    /// </summary>
    public enum Color
    {
        None = 0,
        Up = 1,
        Down = 2,
        UpperLimit = 3,
        LowerLimit = 4
    }
}
