namespace RalmeNix.JsonModel.Interface
{
    /// <summary>
    /// Marks a model that can be handed to a part as the parameter of an open or edit call.
    /// </summary>
    public interface IParameter
    {
    }
}
