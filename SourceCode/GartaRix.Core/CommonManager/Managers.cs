/*
 * Holds the notification and dictionary services. Notifications have only an empty interface and a
 * shared null instance. The dictionary service reads SysState rows for one table and column and
 * returns them as dropdown items; its null version returns an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using GartaRix.BaseInfo;

namespace GartaRix.CommonManager.Notifications
{
    /// <summary>
    /// 通知发送（现阶段系统不发送通知）
    /// </summary>
    public interface INotificationManager
    {
    }

    public class NullNotificationManager : INotificationManager
    {
        public static NullNotificationManager Instance { get; } = new NullNotificationManager();
    }
}

namespace GartaRix.CommonManager.States
{
    /// <summary>
    /// 系统字典
    /// </summary>
    public interface IStatesManager
    {
        /// <summary>表和列的字典项</summary>
        Task<List<SelectListItem>> GetSelectListAsync(string tableName, string columnName);
    }

    public class NullStatesManager : IStatesManager
    {
        public static NullStatesManager Instance { get; } = new NullStatesManager();

        public Task<List<SelectListItem>> GetSelectListAsync(string tableName, string columnName)
        {
            // Returns a fresh empty list on each call, so a caller adding items doesn't affect
            // other callers.
            return Task.FromResult(new List<SelectListItem>());
        }
    }

    public class StatesManager : IStatesManager, ITransientDependency
    {
        private readonly IUnitOfWorkManager _unitOfWorkManager;
        private readonly IRepository<SysState> _stateRepository;

        public StatesManager(IUnitOfWorkManager unitOfWorkManager, IRepository<SysState> stateRepository)
        {
            _unitOfWorkManager = unitOfWorkManager;
            _stateRepository = stateRepository;
        }

        public async Task<List<SelectListItem>> GetSelectListAsync(string tableName, string columnName)
        {
            // Opens a unit of work so the query also runs outside a caller's one.
            using (_unitOfWorkManager.Begin())
            {
                var states = await _stateRepository.GetAllListAsync(s => s.TableName == tableName && s.ColumnName == columnName);
                // Items follow Id order, with CodeValue as the posted value and DisplayValue as
                // the shown text; for example, rows with ids 3 and 1 list id 1 first.
                return states.OrderBy(s => s.Id).Select(s => new SelectListItem { Value = s.CodeValue, Text = s.DisplayValue }).ToList();
            }
        }
    }
}
