/// <summary>
/// Result code of "editusernamecb", field 0, in this order: 0 Exist, 1 Success, 2 Forbidden, 3 Failed.
/// </summary>
public enum EditUsernameResponseCodes
{
    Exist,
    Success,
    Forbidden,
    Failed
}
