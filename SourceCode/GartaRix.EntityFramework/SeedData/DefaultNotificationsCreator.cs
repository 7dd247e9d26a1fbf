/*
 * Resets the default notification definitions. Create calls ExecuteSql.TruncateTable for
 * Sys_Notifications, then adds UserWelcomeMsg and UserSendMsg through CreateNotifications.
 * CreateNotifications skips a name that already exists; otherwise it inserts the name with the
 * given severity (Info by default) and saves immediately.
 */
using System;
using System.Linq;
using Abp.Notifications;
using GartaRix.EF;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 初始化待办信息
    /// </summary>
    public class DefaultNotificationsCreator
    {
        private readonly GartaRixDbContext _context;

        public DefaultNotificationsCreator(GartaRixDbContext context)
        {
            _context = context;
        }


        /// <summary>
        /// 现阶段在系统发送信息的情况下不维护表信息
        /// </summary>
        public void Create()
        {
            ExecuteSql.TruncateTable(_context, "[dbo].[Sys_Notifications]");
            CreateNotifications("UserWelcomeMsg");
            CreateNotifications("UserSendMsg");

        }

        /// <summary>
        /// 创建用户信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="severity"></param>
        private void CreateNotifications(string name, NotificationSeverity severity = NotificationSeverity.Info)
        {
            if (_context.Notifications.Any(s => s.NotificationName == name))
            {
                return;
            }

            // The Guid key is assigned here, so each inserted row gets its own Id.
            _context.Notifications.Add(new NotificationInfo()
            {
                Id = System.Guid.NewGuid(),
                NotificationName = name,
                Severity = severity
            });
            _context.SaveChanges();
        }

    }
}
