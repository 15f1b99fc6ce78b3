/// <summary>
/// Base of the data models that screens are initialized with. Each view controller declares its
/// own DataModel deriving from this one, and AbstractViewController casts it back to that type.
/// </summary>
public abstract class ViewModel {
}
