/*
 * Declares the login contract: one method that takes a user name and password and returns a
 * ReturnMsg.
 */
using Entities;

namespace FENBEVIA.Services
{
    public interface ILoginService
    {
        ReturnMsg Login(string userName, string pwd);
    }
}
