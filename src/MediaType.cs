/// <summary>
/// Declares marshalling of objects and unmarshalling or parsing of a RestResponse.
/// </summary>
public interface MediaType
    {
    object Marshall( object o );
    T Unmarshall<T>( RestResponse response );
    object ParseResponseStream( RestResponse response );
    }
