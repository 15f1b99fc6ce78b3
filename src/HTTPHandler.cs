/*
 * Declares an HTTP request builder: set body, path, headers, parameters, timeout, retries and
 * priority, read headers and parameters back, then Exec with a method name and an object callback,
 * or Cancel.
 */
using System;
using System.Collections.Generic;

public interface HTTPHandler
    {
    void Body( string body );
    void Path( string path );
    void Header( string key , string value );
    Dictionary < string , string > Headers();
    void Param( string key , string value );
    Dictionary < string , string > Parameters();
    void Timeout( int timeout );
    void Retries( int retries );
    void HighPriority( bool highPriority );
    void Exec( string method , Action < object > callback );
    void Cancel();
    }
