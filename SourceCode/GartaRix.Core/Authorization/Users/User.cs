/*
 * Builds the four built-in accounts. Host accounts get a null TenantId and tenant accounts get the
 * id passed in. Each account is active and email-confirmed, has AccountType 1, and gets a password
 * hashed from the DefaultPassword app setting. Admin accounts get UserType 0 and system accounts
 * get 1, and the e-mail is the user name plus one fixed domain.
 */
using System.Configuration;
using CalrivexZero.Authorization.Base;
using Microsoft.AspNet.Identity;

namespace GartaRix.Authorization.Users
{
    /// <summary>
    /// 用户
    /// </summary>
    public class User : UserBase
    {
        /// <summary>默认密码：程序配置文件的 DefaultPassword（与系统配置 SYSTEMUSERPASSWORD 相同）</summary>
        public static readonly string DefaultPassword = ConfigurationManager.AppSettings["DefaultPassword"];

        /// <summary>宿主管理员</summary>
        public static User CreateHostAdminUser()
        {
            return Create(null, "administrator", "系统管理员", 0);
        }

        /// <summary>宿主系统用户</summary>
        public static User CreateHostSystemUser()
        {
            return Create(null, "systemHost", "系统用户", 1);
        }

        /// <summary>租户管理员</summary>
        public static User CreateTenantAdminUser(int tenantId)
        {
            return Create(tenantId, "admin", "管理员", 0);
        }

        /// <summary>租户系统用户</summary>
        public static User CreateTenantSystemUser(int tenantId)
        {
            return Create(tenantId, "system", "系统用户", 1);
        }

        /// <summary>
        /// A new PasswordHasher hashes the default password on every call; the hasher salts each
        /// hash, so two accounts end up with different stored strings for the same password.
        /// </summary>
        private static User Create(int? tenantId, string userName, string name, int userType)
        {
            return new User
            {
                TenantId = tenantId,
                UserName = userName,
                Name = name,
                EmailAddress = userName + "@calrivex.net",
                Password = new PasswordHasher().HashPassword(DefaultPassword),
                UserType = userType,
                AccountType = 1,
                IsActive = true,
                IsEmailConfirmed = true
            };
        }
    }
}
