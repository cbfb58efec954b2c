namespace ACG_Tool.Exceptions
{
    using System;

    /// <summary>
    /// Thrown when the user refuses the firmware update of the connected gauge.
    /// </summary>
    public class UpdateDeniedException : Exception
    {
    }
}
