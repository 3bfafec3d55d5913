// Stand-in for Anthem.NET's Manager: a registered page answers callbacks, POSTs back to itself that name an [Anthem.Method].
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace Anthem
{
    /// <summary>
    /// Protocol: client script (Anthem_InvokePageMethod, emitted on every registered page) posts the page's form
    /// back to the page's own URL with Anthem_CallBack=true, Anthem_CallBackMethod=name and
    /// Anthem_CallBackArguments=JSON array. The page runs its life cycle as a postback (IsCallBack is true); after
    /// PreRenderComplete the method is invoked and the page renders only the JSON answer
    /// {"value":..., "error":..., "script":[...]}, whose scripts the client evaluates.
    /// </summary>
    public static class Manager
    {
        private const string CallBackField = "Anthem_CallBack";
        private const string MethodField = "Anthem_CallBackMethod";
        private const string ArgumentsField = "Anthem_CallBackArguments";
        private static readonly object ScriptsKey = new object();

        private const string ClientScript = @"
function Anthem_InvokePageMethod(methodName, args, callBack) {
    var data = [], form = document.forms[0];
    for (var i = 0; form && i < form.elements.length; i++) {
        var el = form.elements[i];
        if (!el.name || el.disabled || el.type == 'file' || el.name == '__EVENTTARGET' || el.name == '__EVENTARGUMENT') continue;
        if ((el.type == 'checkbox' || el.type == 'radio') && !el.checked) continue;
        if (el.type == 'submit' || el.type == 'button' || el.type == 'image') continue;
        for (var j = 0; j < (el.type == 'select-multiple' ? el.options.length : 1); j++) {
            if (el.type == 'select-multiple' && !el.options[j].selected) continue;
            data.push(encodeURIComponent(el.name) + '=' + encodeURIComponent(el.type == 'select-multiple' ? el.options[j].value : el.value));
        }
    }
    data.push('Anthem_CallBack=true', 'Anthem_CallBackMethod=' + encodeURIComponent(methodName),
        'Anthem_CallBackArguments=' + encodeURIComponent(JSON.stringify(args || [])));
    var xhr = new XMLHttpRequest();
    xhr.open('POST', window.location.href, !!callBack);
    xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    function answer() {
        var result;
        try { result = JSON.parse(xhr.responseText); }
        catch (e) { result = { value: null, error: xhr.status + ' ' + xhr.statusText, script: [] }; }
        for (var k = 0; result.script && k < result.script.length; k++) window.eval(result.script[k]);
        return result;
    }
    if (callBack) {
        xhr.onreadystatechange = function () { if (xhr.readyState == 4) callBack(answer()); };
        xhr.send(data.join('&'));
        return null;
    }
    xhr.send(data.join('&'));
    return answer();
}";

        /// <summary>True while the current request is a callback (see the class remarks).</summary>
        public static bool IsCallBack
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context != null && context.Request.HttpMethod == "POST"
                    && context.Request.Form[CallBackField] == "true";
            }
        }

        /// <summary>
        /// Makes the page's [Anthem.Method] methods callable: emits the client function on a normal request and
        /// answers the call on a callback.
        /// </summary>
        public static void Register(Page page)
        {
            if (IsCallBack)
                page.PreRenderComplete += AnswerCallBack;
            else
                page.ClientScript.RegisterClientScriptBlock(typeof(Manager), "Anthem", ClientScript, true);
        }

        /// <summary>Queues a script that the client evaluates when the current callback returns.</summary>
        public static void AddScriptForClientSideEval(string script)
        {
            Scripts(HttpContext.Current).Add(script);
        }

        private static List<string> Scripts(HttpContext context)
        {
            List<string> scripts = context.Items[ScriptsKey] as List<string>;
            if (scripts == null)
            {
                scripts = new List<string>();
                context.Items[ScriptsKey] = scripts;
            }
            return scripts;
        }

        private static void AnswerCallBack(object sender, EventArgs e)
        {
            Page page = (Page)sender;
            HttpContext context = HttpContext.Current;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            object value = null;
            string error = null;
            try
            {
                value = Invoke(page, context.Request.Form[MethodField], context.Request.Form[ArgumentsField], serializer);
            }
            catch (TargetInvocationException ex)
            {
                error = ex.InnerException.Message;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["value"] = value;
            answer["error"] = error;
            answer["script"] = Scripts(context);
            string json = serializer.Serialize(answer);

            context.Response.ContentType = "application/json";
            page.SetRenderMethodDelegate((writer, container) => writer.Write(json));
        }

        private static object Invoke(Page page, string methodName, string argumentsJson, JavaScriptSerializer serializer)
        {
            object[] arguments = string.IsNullOrEmpty(argumentsJson)
                ? new object[0]
                : (object[])serializer.DeserializeObject(argumentsJson);

            foreach (MethodInfo method in page.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (method.Name != methodName || parameters.Length != arguments.Length
                    || !method.IsDefined(typeof(MethodAttribute), true))
                    continue;

                // Each argument goes back through JSON text: Mono's ConvertToType does not build arrays.
                object[] values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                    values[i] = serializer.Deserialize(serializer.Serialize(arguments[i]), parameters[i].ParameterType);
                return method.Invoke(page, values);
            }
            throw new MissingMethodException(page.GetType().Name, methodName);
        }
    }
}
