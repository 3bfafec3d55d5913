/*
 * Whether seats are counted concurrently or assigned to named users.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Licensing {

    public enum UserModel {
        Concurrent,
        Named
    }

}
