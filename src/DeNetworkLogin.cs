/*
 * Declares login steps: Login, authorizing a request token, and fetching temporary and final
 * tokens, each reporting an IError through its callback.
 */
using System;

public interface DeNetworkLogin
    {
    void Login( Action < IError > done );
    void Authorize( string requestToken , Action < IError , string > callback );
    void TemporaryTokenRequest( RestRequest request , Action < IError , string > tokenCallback );
    void TokenRequest( RestRequest request , string verifier , Action < IError > callback );
    }
