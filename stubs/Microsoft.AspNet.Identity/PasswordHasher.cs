// Stand-in for Microsoft.AspNet.Identity's password hasher: PBKDF2 (HMAC-SHA1, 1000 rounds), 16-byte salt,
// 32-byte subkey, stored as base64 of 0x00 + salt + subkey.
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Microsoft.AspNet.Identity
{
    /// <summary>
    /// Lacks SuccessRehashNeeded, which the Identity enum also defines; this stub never asks for a
    /// rehash.
    /// </summary>
    public enum PasswordVerificationResult
    {
        Failed = 0,
        Success = 1
    }

    public class PasswordHasher
    {
        public virtual string HashPassword(string password)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, 16, 1000))
            {
                var hash = new byte[49];
                Buffer.BlockCopy(pbkdf2.Salt, 0, hash, 1, 16);
                Buffer.BlockCopy(pbkdf2.GetBytes(32), 0, hash, 17, 32);
                return Convert.ToBase64String(hash);
            }
        }

        public virtual PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            var hash = hashedPassword == null ? null : Convert.FromBase64String(hashedPassword);
            if (hash == null || hash.Length != 49 || hash[0] != 0 || providedPassword == null)
            {
                return PasswordVerificationResult.Failed;
            }
            using (var pbkdf2 = new Rfc2898DeriveBytes(providedPassword, hash.Skip(1).Take(16).ToArray(), 1000))
            {
                return pbkdf2.GetBytes(32).SequenceEqual(hash.Skip(17))
                    ? PasswordVerificationResult.Success
                    : PasswordVerificationResult.Failed;
            }
        }
    }
}

namespace Microsoft.AspNet.Identity
{
    using System.Collections.Generic;

    /// <summary>
    /// Succeeded stays false and Errors null here; Identity's IdentityResult offers Success and
    /// Failed to set them.
    /// </summary>
    public class IdentityResult
    {
        public bool Succeeded { get; }

        public IEnumerable<string> Errors { get; }
    }
}
