/// <summary>
/// What the AR side calls on an image target: Activate when it is found, DropChild when it is lost.
/// </summary>
public interface IModelAllocator
{
    void Activate();
    void DropChild();
}
