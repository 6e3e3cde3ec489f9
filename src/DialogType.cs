namespace Order
{
    /// <summary>
    /// DialogWindow type codes. Callers pass some as numbers: 4 when the margin query fails, 5
    /// when the position query fails, 7 when the margin reload times out.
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
