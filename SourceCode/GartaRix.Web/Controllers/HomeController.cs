/*
 * Handles the signed-in user's home, profile, password and avatar pages. UpdateUserProfile and
 * UpdateAvatar both load the current user from the repository by the session's UserId, change
 * fields, and save the user back. UpdateAvatar writes the uploaded base64 PNG to disk and tries to
 * compress it into a second file. It stores whichever path survives, then removes the previous
 * avatar file. UserProfileViewModel fills display fields from the session and carries the posted
 * profile edits.
 */
using Abp.Auditing;
using Abp.Domain.Repositories;
using Abp.Web.Mvc.Authorization;
using Abp.Web.Models;
using Abp.UI;
using System;
using CalrivexZero.Authorization.Base.Users;
using CalrivexZero.Runtime.Session;
using CalrivexZero.ToolCommon.FileHelpers;
using GartaRix.Authorization.Users;
using GartaRix.CommonManager.MqttClient;
using System.Threading.Tasks;
using System.Web.Mvc;
using CalrivexZero.Auditing;
using GartaRix.CommonManager.Notifications;

namespace GartaRix.Controllers
{
    [AbpMvcAuthorize]
    [DisableAuditing]
    public class HomeController : CalrivexControllerBase
    {
        public HomeController
        (
            IRepository<User, long> userRepository,
            GartaRixMsgClientManager msgClient
            ) : base(null)
        {
            UserRepository = userRepository;
            MsgClient = msgClient;
            // The property has no setter, so it keeps this null instance for the controller's
            // lifetime.
            NotificationManager = NullNotificationManager.Instance;
        }

        /// <summary>通知管理类</summary>
        public INotificationManager NotificationManager { get; }
        /// <summary>用户管理类</summary>
        private IRepository<User, long> UserRepository { get; }
        /// <summary>MQTT客户端连接</summary>
        private GartaRixMsgClientManager MsgClient { get; }

        public ActionResult Index()
        {
            return View();
        }

        [AbpMvcAuthorize]
        [AuditLog("个人信息")]
        public ActionResult UserProfile()
        {
            var uProfile = new UserProfileViewModel(AbpSession);
            return View(uProfile);
        }

        [AbpMvcAuthorize]
        [AuditLog("修改密码")]
        public ActionResult ChangePassword()
        {
            return View();
        }

        [AbpMvcAuthorize]
        [AuditLog("修改个人信息")]
        [HttpPost]
        public async Task<ActionResult> UpdateUserProfile(UserProfileViewModel model)
        {
            try
            {
                // Only RealName, EmailAddress and PhoneNumber are copied from the posted model, so
                // other model fields such as Birthday or IdCard are never saved.
                var user = await UserRepository.FirstOrDefaultAsync(a => a.Id == AbpSession.UserId);
                user.Name = model.RealName;
                user.EmailAddress = model.EmailAddress;
                user.PhoneNumber = model.PhoneNumber;

                await UserRepository.UpdateAsync(user);
            }
            catch(Exception ex)
            {
                // Any failure in the lookup or update is rethrown as a user-facing error carrying
                // the original exception message.
                throw new UserFriendlyException("修改个人信息", ex.Message);
            }
            return AbpJson(new AjaxResponse(true));
        }

        [AbpMvcAuthorize]
        [AuditLog("修改头像")]
        [HttpPost]
        public async Task<ActionResult> UpdateAvatar()
        {
            // The name joins user id and user name with '@'; user 5 named "amy" gives "5@amy", and
            // the compressed copy later becomes "5@@amy".
            var fileName = $"{AbpSession.UserId}@{AbpSession.UserName}";
            // The upload folder is the configured SYSTEMDOWNLOADPATH setting plus a UserAvatar
            // subfolder, written as a rooted relative path.
            var uploadPath = "/" + await SettingManager.GetSettingValueAsync("SYSTEMDOWNLOADPATH") + @"/UserAvatar/";
            // Only a PNG data-URL prefix is stripped, leaving the raw base64 payload for decoding.
            string bufBase64 = Request["Avatar"].Replace("data:image/png;base64,", "");

            var url = FileUpload.Base64ToPng(bufBase64, fileName, uploadPath);
            // Base64ToPng reports failure through a string starting with "error@". The second
            // '@'-separated segment becomes the message, so "error@bad data" yields "bad data".
            if (url.StartsWith("error@"))
            {
                var msg = url.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries)[1];
                throw new UserFriendlyException("修改头像", msg);
            }
            //操作数据库
            var user = await UserRepository.FirstOrDefaultAsync(a => a.Id == AbpSession.UserId);
            // The old path is captured before ImagePath is overwritten so that file can be removed
            // after the save.
            string oldUrl = user.ImagePath;

            //压缩图片
            string fileNamePath = url.Replace(fileName, $"{AbpSession.UserId}@@{AbpSession.UserName}");
            var originalPic = AppDomain.CurrentDomain.BaseDirectory + url;
            var destPic = AppDomain.CurrentDomain.BaseDirectory + fileNamePath;
            // On success the compressed file becomes the avatar, and the uncompressed upload is
            // deleted. Otherwise the uncompressed upload is kept as is.
            if (FileUpload.CompressImage(originalPic, destPic, 90, 300, true)) //原图过大进行图片压缩
            {
                user.ImagePath = fileNamePath;
                FileUpload.DeleteFile(url);
                url = fileNamePath;
            }
            else
            {
                user.ImagePath = url;
            }
            await UserRepository.UpdateAsync(user);

            //删除老文件
            if (!string.IsNullOrEmpty(oldUrl) && oldUrl != user.ImagePath)
            {
                FileUpload.DeleteFile(oldUrl);
            }
            // The returned path is the one stored on the user, compressed or not.
            return AbpJson(new AjaxResponse(url));
        }

        [AbpMvcAuthorize]
        public ActionResult OpenApi()
        {
            return View();
        }
    }

    /// <summary>
    /// Profile, Birthday, IdCard and PhoneNumber2 are never filled by the session constructor and
    /// stay at their defaults.
    /// </summary>
    public class UserProfileViewModel
    {
        public UserProfileViewModel()
        {

        }
        public UserProfileViewModel(ICalrivexSession model)
        {
            // With no session, or a session without a user, every property keeps its default:
            // UserId 0 and strings null.
            if (model == null || !model.UserId.HasValue) return;
            UserId = model.UserId.Value;
            UserName = model.UserName;
            RealName = model.RealName;
            EmailAddress = model.EmailAddress;
            PhoneNumber = model.PhoneNumber;
            ImagePath = model.AvatarImagePath;
        }

        public long UserId { get; set; }

        public string UserName { get; set; }

        public string RealName { get; set; }

        public string EmailAddress { get; set; }
        public string Profile { get; set; }

        public DateTime? Birthday { get; set; }

        public string IdCard { get; set; }

        public string PhoneNumber { get; set; }

        public string PhoneNumber2 { get; set; }

        public string ImagePath { get; set; }

    }
}
