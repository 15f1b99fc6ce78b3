/*
 * Declares Facebook session calls: logout, connection check, access token, and login or
 * reauthorization with a publish scope and a FacebookDelegate callback.
 */
using Facebook;

internal interface ISocialApiAdapter
    {
    void FacebookLogout();
    bool IsFacebookConnected();
    string GetFacebookAccessToken();
    void LoginWithPublishPermissions( string scope , FacebookDelegate callback );
    void ReauthorizeWithPublishPermissions( string scope , FacebookDelegate callback );
    }
