/*
 * Lets a signed-in user test the message client, either in this web app or on a separate engine
 * host whose base address comes from the "WEENGINEIP" setting. Refresh and Send act on the
 * injected client directly, while their engine variants post to that host. Every action answers
 * "OK" without checking what the call returned.
 */
using System;
using Abp.Configuration;
using Abp.Web.Mvc.Authorization;
using Abp.Auditing;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using CalrivexZero.ToolCommon;
using GartaRix.CommonManager.MqttClient;
using System.Web.WebPages;

namespace GartaRix.Controllers
{
    [AbpMvcAuthorize]
    [DisableAuditing]
    public class MsgMonitorController : CalrivexControllerBase
    {

        public MsgMonitorController(GartaRixMsgClientManager msgClient)
        {
            MsgClient = msgClient;
        }


        private string EngineUrl => SettingManager.GetSettingValue("WEENGINEIP");


        private GartaRixMsgClientManager MsgClient { get; }

        public ActionResult Index()
        {
            return View();
        }

        public ActionResult Refresh(int id)
        {
            // An id of 1 refreshes this app's client, and any other value asks the engine to
            // refresh its own.
            if (id == 1)
            {

                MsgClient.RefreshClient();
            }
            else
            {
                HttpHelper.RequestPost($"{EngineUrl}/Home/RefreshClient");
            }

            return Content("OK");

        }
        public ActionResult Send(string id)
        {
            // An empty id becomes a random tag from 1000 to 9998, because Next excludes its upper
            // bound.
            var msgNo = id.IsEmpty()?(new Random()).Next(1000, 9999).ToString():id;
            MsgClient.SendMessage("GartaRix", $"APP发送测试消息：{msgNo}");
            return Content("OK");

        }

        public ActionResult EngineSend(string id)
        {

            var msgNo = id.IsEmpty() ? (new Random()).Next(1000, 9999).ToString() : id;
            HttpHelper.RequestPost($"{EngineUrl}/Home/Send?topic=GartaRix&id={msgNo}");
            return Content("OK");

        }

    }
}
