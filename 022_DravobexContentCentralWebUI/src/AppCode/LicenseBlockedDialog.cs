/*
 * Builds one self-contained script per blocked-login license state. Each public method passes a
 * title, a subtitle, two gradient colours, a ring colour, a shadow colour and an icon SVG to
 * Build. Build embeds CSS and markup as JavaScript template literals inside an immediately invoked
 * function, then swaps the __CCSD_*__ placeholder tokens for the arguments by plain string
 * replacement and hands the result to HtmlHelper for wrapping as a script element. When the script
 * runs in the browser, it injects a style element, parses and appends the overlay, animates it in,
 * and removes it when the close button or Escape is used.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    // Modal dialogs for the login-blocked states: gradient icon disc with pulse rings, headline and supporting
    // line, one action per help channel, and a close button. Rendered as a self-contained inline script.
    public static class LicenseBlockedDialog
    {
        /// <summary>
        /// Arguments are inserted verbatim into a JavaScript template literal and into
        /// single-quoted HTML attributes (the title also goes into aria-label). Callers must
        /// therefore pass literal text with no backticks, no "${" and no single quotes, or the
        /// generated script or markup changes shape. Colour arguments must be valid CSS colour
        /// values, since they land inside gradient, border and box-shadow declarations.
        /// </summary>
        private static string Build(string title, string subtitle, string accent1, string accent2, string ring,
                                    string shadow, string icon)
        {
            // Visibility is driven by the ccsd-in class. Without it the overlay, card and action
            // rows sit at opacity 0 and offset, and adding it runs the transitions. The three
            // action rows get staggered delays (.22s, .32s, .42s) through nth-child rules that
            // match the three links in the markup. The reduced-motion media query disables both
            // the transitions and the ring pulse.
            string css =
                "\r\n" +
                "#ccsd-overlay{position:fixed;inset:0;z-index:2147483600;display:flex;align-items:center;justify-content:center;background:rgba(15,23,42,.55);-webkit-backdrop-filter:blur(8px);backdrop-filter:blur(8px);opacity:0;transition:opacity .35s ease;font-family:Segoe UI,Roboto,system-ui,-apple-system,sans-serif;}\r\n" +
                "#ccsd-overlay.ccsd-in{opacity:1;}\r\n" +
                "#ccsd-overlay .ccsd-card{position:relative;width:min(92vw,440px);box-sizing:border-box;background:#fff;border-radius:24px;padding:42px 34px 26px;box-shadow:0 30px 80px rgba(2,6,23,.35),0 4px 14px rgba(2,6,23,.18);text-align:center;transform:translateY(28px) scale(.94);opacity:0;transition:transform .55s cubic-bezier(.21,1.02,.27,1),opacity .45s ease;}\r\n" +
                "#ccsd-overlay.ccsd-in .ccsd-card{transform:none;opacity:1;}\r\n" +
                "#ccsd-overlay .ccsd-emblem{width:92px;height:92px;margin:0 auto 22px;position:relative;display:flex;align-items:center;justify-content:center;}\r\n" +
                "#ccsd-overlay .ccsd-disc{width:84px;height:84px;border-radius:50%;background:linear-gradient(135deg,__CCSD_A1__,__CCSD_A2__);display:flex;align-items:center;justify-content:center;box-shadow:0 12px 28px __CCSD_SHADOW__;color:#fff;}\r\n" +
                "#ccsd-overlay .ccsd-disc svg{width:42px;height:42px;}\r\n" +
                "#ccsd-overlay .ccsd-ring{position:absolute;width:84px;height:84px;border-radius:50%;border:3px solid __CCSD_RING__;animation:ccsd-pulse 2.4s ease-out infinite;}\r\n" +
                "#ccsd-overlay .ccsd-ring.r2{animation-delay:1.2s;}\r\n" +
                "@keyframes ccsd-pulse{0%{transform:scale(.82);opacity:.7;}100%{transform:scale(1.55);opacity:0;}}\r\n" +
                "#ccsd-overlay .ccsd-title{font-size:24px;font-weight:700;color:#0f172a;margin:0 0 8px;letter-spacing:-.01em;}\r\n" +
                "#ccsd-overlay .ccsd-sub{font-size:14.5px;line-height:1.55;color:#475569;margin:0 auto 24px;max-width:330px;}\r\n" +
                "#ccsd-overlay .ccsd-actions{display:flex;flex-direction:column;gap:10px;margin-bottom:16px;}\r\n" +
                "#ccsd-overlay .ccsd-act{display:flex;align-items:center;gap:14px;padding:12px 16px;border-radius:14px;background:#f8fafc;border:1px solid #eef2f7;text-decoration:none;color:#0f172a;text-align:left;transition:transform .18s ease,box-shadow .18s ease,background .18s ease;opacity:0;transform:translateY(10px);}\r\n" +
                "#ccsd-overlay.ccsd-in .ccsd-act{opacity:1;transform:none;}\r\n" +
                "#ccsd-overlay.ccsd-in .ccsd-act:nth-child(1){transition:opacity .45s ease .22s,transform .45s ease .22s,box-shadow .18s ease,background .18s ease;}\r\n" +
                "#ccsd-overlay.ccsd-in .ccsd-act:nth-child(2){transition:opacity .45s ease .32s,transform .45s ease .32s,box-shadow .18s ease,background .18s ease;}\r\n" +
                "#ccsd-overlay.ccsd-in .ccsd-act:nth-child(3){transition:opacity .45s ease .42s,transform .45s ease .42s,box-shadow .18s ease,background .18s ease;}\r\n" +
                "#ccsd-overlay .ccsd-act:hover{background:#fff;transform:translateY(-2px);box-shadow:0 10px 24px rgba(2,6,23,.10);}\r\n" +
                "#ccsd-overlay .ccsd-ic{width:42px;height:42px;border-radius:12px;flex:0 0 42px;display:flex;align-items:center;justify-content:center;color:#fff;}\r\n" +
                "#ccsd-overlay .ccsd-ic.phone{background:linear-gradient(135deg,#34d399,#059669);}\r\n" +
                "#ccsd-overlay .ccsd-ic.chat{background:linear-gradient(135deg,#60a5fa,#2563eb);}\r\n" +
                "#ccsd-overlay .ccsd-ic.mail{background:linear-gradient(135deg,#c084fc,#7c3aed);}\r\n" +
                "#ccsd-overlay .ccsd-l{display:flex;flex-direction:column;}\r\n" +
                "#ccsd-overlay .ccsd-l b{font-size:13.5px;font-weight:600;line-height:1.2;}\r\n" +
                "#ccsd-overlay .ccsd-l span{font-size:12.5px;color:#64748b;margin-top:2px;}\r\n" +
                "#ccsd-overlay .ccsd-foot{font-size:12.5px;color:#94a3b8;margin:8px 0 0;}\r\n" +
                "#ccsd-overlay .ccsd-x{position:absolute;top:15px;right:15px;width:30px;height:30px;border:none;background:#f1f5f9;border-radius:50%;color:#64748b;cursor:pointer;font-size:18px;line-height:1;display:flex;align-items:center;justify-content:center;transition:background .15s,color .15s;}\r\n" +
                "#ccsd-overlay .ccsd-x:hover{background:#e2e8f0;color:#0f172a;}\r\n" +
                "@media (prefers-reduced-motion:reduce){#ccsd-overlay,#ccsd-overlay .ccsd-card,#ccsd-overlay .ccsd-act{transition:none!important;}#ccsd-overlay .ccsd-ring{animation:none!important;}}\r\n";
            // The glyph strings use single-quoted attributes, so they can be embedded in the
            // JavaScript template literals and the single-quoted markup without any escaping.
            const string phoneSvg =
                @"<svg width='19' height='19' viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' stroke-linejoin='round'><path d='M22 16.92v3a2 2 0 0 1-2.18 2 19.79 19.79 0 0 1-8.63-3.07 19.5 19.5 0 0 1-6-6 19.79 19.79 0 0 1-3.07-8.67A2 2 0 0 1 4.11 2h3a2 2 0 0 1 2 1.72c.13.96.36 1.9.7 2.81a2 2 0 0 1-.45 2.11L8.09 9.91a16 16 0 0 0 6 6l1.27-1.27a2 2 0 0 1 2.11-.45c.91.34 1.85.57 2.81.7A2 2 0 0 1 22 16.92z'/></svg>";
            const string chatSvg =
                @"<svg width='19' height='19' viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' stroke-linejoin='round'><path d='M21 11.5a8.38 8.38 0 0 1-.9 3.8 8.5 8.5 0 0 1-7.6 4.7 8.38 8.38 0 0 1-3.8-.9L3 21l1.9-5.7a8.38 8.38 0 0 1-.9-3.8 8.5 8.5 0 0 1 4.7-7.6 8.38 8.38 0 0 1 3.8-.9h.5a8.48 8.48 0 0 1 8 8z'/></svg>";
            const string mailSvg =
                @"<svg width='19' height='19' viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' stroke-linejoin='round'><rect x='2' y='4' width='20' height='16' rx='2'/><path d='m22 6-10 7L2 6'/></svg>";
            // The action icons are joined in by the script itself (template-literal concatenation).
            string html =
                "<div id='ccsd-overlay'><div class='ccsd-card' role='dialog' aria-modal='true' aria-label='__CCSD_TITLE__'>" +
                    "<button type='button' class='ccsd-x' aria-label='Close'>&times;</button>" +
                    "<div class='ccsd-emblem'><span class='ccsd-ring'></span><span class='ccsd-ring r2'></span>" +
                        "<span class='ccsd-disc'>__CCSD_ICON__</span></div>" +
                    "<h2 class='ccsd-title'>__CCSD_TITLE__</h2><p class='ccsd-sub'>__CCSD_SUB__</p>" +
                    "<div class='ccsd-actions'>" +
                        "<a class='ccsd-act' href='tel:+15550100199'><span class='ccsd-ic phone'>` + phone + `</span>" +
                            "<span class='ccsd-l'><b>Call us</b><span>(555) 010-0199</span></span></a>" +
                        "<a class='ccsd-act' href='https://www.helpdesk.example/chat' target='_blank' rel='noopener'>" +
                            "<span class='ccsd-ic chat'>` + chat + `</span>" +
                            "<span class='ccsd-l'><b>Web chat</b><span>Start a conversation</span></span></a>" +
                        "<a class='ccsd-act' href='mailto:support@helpdesk.example'><span class='ccsd-ic mail'>` + mail + `</span>" +
                            "<span class='ccsd-l'><b>Email support</b><span>support@helpdesk.example</span></span></a>" +
                    "</div>" +
                    "<p class='ccsd-foot'>We're here and happy to help.</p>" +
                "</div></div>";
            // The getElementById guard makes a second run of the script a no-op while an overlay
            // is already on the page. The markup is parsed with DOMParser and importNode rather
            // than assigned through innerHTML, and the parsed overlay is then moved into the live
            // document. The two nested requestAnimationFrame calls let the browser paint the
            // opacity-0 starting state before ccsd-in is added; adding it in the same frame would
            // skip the entry animation. ccsdClose removes ccsd-in first and waits 420 ms, about as
            // long as the longest exit transition (.55s card transform cut short by removal),
            // before detaching the node. The Escape listener is removed at close, so it does not
            // outlive the overlay. The surrounding try/catch swallows any script error, so a
            // failure leaves the page without a dialog instead of breaking other scripts.
            string js =
                "\r\n(function(){\r\n" +
                "  try{\r\n" +
                "    if(document.getElementById('ccsd-overlay')) return;\r\n" +
                "    var css = `" + css + "`;\r\n" +
                "    var phone = `" + phoneSvg + "`;\r\n" +
                "    var chat = `" + chatSvg + "`;\r\n" +
                "    var mail = `" + mailSvg + "`;\r\n" +
                "    var html = `" + html + "`;\r\n" +
                "    var style=document.createElement('style');style.id='ccsd-style';style.textContent=css;document.head.appendChild(style);\r\n" +
                "    var parsed=new DOMParser().parseFromString(html,'text/html');\r\n" +
                "    var overlay=document.importNode(parsed.getElementById('ccsd-overlay'),true);\r\n" +
                "    document.body.appendChild(overlay);\r\n" +
                "    function ccsdClose(){overlay.classList.remove('ccsd-in');document.removeEventListener('keydown',onKey);" +
                        "setTimeout(function(){if(overlay.parentNode)overlay.parentNode.removeChild(overlay);},420);}\r\n" +
                "    function onKey(e){if(e.key==='Escape'||e.keyCode===27)ccsdClose();}\r\n" +
                "    overlay.querySelector('.ccsd-x').addEventListener('click',ccsdClose);\r\n" +
                "    document.addEventListener('keydown',onKey);\r\n" +
                "    requestAnimationFrame(function(){requestAnimationFrame(function(){overlay.classList.add('ccsd-in');});});\r\n" +
                "  }catch(e){}\r\n" +
                "})();\r\n";
            // Replacement runs on the finished script, so it reaches tokens inside both the
            // embedded CSS and the embedded markup. __CCSD_TITLE__ appears twice (aria-label and
            // heading), and every occurrence is replaced. A1 and A2 become the disc gradient
            // stops, RING becomes the pulse ring border, and SHADOW becomes the disc's box-shadow.
            js = js.Replace("__CCSD_A1__", accent1)
                   .Replace("__CCSD_A2__", accent2)
                   .Replace("__CCSD_RING__", ring)
                   .Replace("__CCSD_SHADOW__", shadow)
                   .Replace("__CCSD_ICON__", icon)
                   .Replace("__CCSD_TITLE__", title)
                   .Replace("__CCSD_SUB__", subtitle);
            return HtmlHelper.GetScriptElementAsString(js, null);
        }

        // Inline SVG glyphs on the gradient disc (24x24 viewBox, stroke-based).
        private const string IconHeadset =
            "<svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' " +
            "stroke-linejoin='round'><path d='M4 13v-1a8 8 0 0 1 16 0v1'/>" +
            "<rect x='2.5' y='13' width='4.2' height='6.5' rx='2.1'/>" +
            "<rect x='17.3' y='13' width='4.2' height='6.5' rx='2.1'/>" +
            "<path d='M19.4 19.5v.4a3 3 0 0 1-3 3H13'/></svg>";

        /// <summary>
        /// Each glyph is passed as the icon argument by exactly one public method. These glyphs
        /// carry no width or height attributes because the .ccsd-disc svg rule sizes them to 42 by
        /// 42 pixels. The action-link glyphs inside Build are different: they set 19 by 19 pixels
        /// themselves.
        /// </summary>
        private const string IconKey =
            "<svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' " +
            "stroke-linejoin='round'><circle cx='8' cy='15' r='5'/><path d='m11.5 11.5 8.5-8.5'/>" +
            "<path d='m17 5 3 3'/><path d='m14 8 2.5 2.5'/></svg>";

        private const string IconClock =
            "<svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' " +
            "stroke-linejoin='round'><circle cx='12' cy='12' r='9'/><polyline points='12 7 12 12 16 14'/></svg>";

        private const string IconMonitor =
            "<svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' " +
            "stroke-linejoin='round'><rect x='2' y='3' width='20' height='14' rx='2'/><path d='M8 21h8'/>" +
            "<path d='M12 17v4'/></svg>";

        private const string IconShieldAlert =
            "<svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' " +
            "stroke-linejoin='round'><path d='M12 22s8-4 8-10V5l-8-3-8 3v7c0 6 8 10 8 10z'/><path d='M12 8v4'/>" +
            "<path d='M12 16h.01'/></svg>";

        private const string IconRefresh =
            "<svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' " +
            "stroke-linejoin='round'><path d='M21 12a9 9 0 1 1-2.64-6.36'/><polyline points='21 4 21 9 16 9'/></svg>";

        private const string IconPackage =
            "<svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2' stroke-linecap='round' " +
            "stroke-linejoin='round'><path d='m7.5 4.3 9 5.1'/><path d='M21 8a2 2 0 0 0-1-1.73l-7-4a2 2 0 0 0-2 0l" +
            "-7 4A2 2 0 0 0 3 8v8a2 2 0 0 0 1 1.73l7 4a2 2 0 0 0 2 0l7-4A2 2 0 0 0 21 16Z'/>" +
            "<path d='M3.3 7 12 12l8.7-5'/><path d='M12 22V12'/></svg>";

        // Suspended license.
        public static string Suspended()
        {
            // Every state follows the same colour scheme: a lighter and a darker gradient stop,
            // with the ring and shadow set to the darker stop as rgba at .55 and .45 alpha. Here
            // #f59e0b is rgb(245,158,11), matching both rgba values.
            return Build(
                "Welcome back",
                "Your Content Central access is paused for the moment. Let's get you reconnected, quickly.",
                "#fbbf24", "#f59e0b", "rgba(245,158,11,.55)", "rgba(245,158,11,.45)", IconHeadset);
        }

        // Not yet activated on this machine.
        public static string Unactivated()
        {
            // The darker stop #059669 is rgb(5,150,105), the base of the ring and shadow colours.
            return Build(
                "Let's get you set up",
                "Content Central isn't activated on this machine yet. Reach out and we'll have your license set up in just a few minutes.",
                "#34d399", "#059669", "rgba(5,150,105,.55)", "rgba(5,150,105,.45)", IconKey);
        }

        // Trial window closed.
        public static string TrialExpired()
        {
            // The darker stop #2563eb is rgb(37,99,235), matching the ring and shadow values.
            return Build(
                "Your trial has ended",
                "Thanks for trying Content Central. Let's get you a license so you can pick up right where you left off.",
                "#60a5fa", "#2563eb", "rgba(37,99,235,.55)", "rgba(37,99,235,.45)", IconClock);
        }

        // This machine is not authorized to run the install.
        public static string DeviceRejected()
        {
            // The darker stop #7c3aed is rgb(124,58,237), matching the ring and shadow values.
            return Build(
                "Let's reconnect this machine",
                "This computer isn't currently authorized to run Content Central. Reach out and we'll get it re-enabled for you, quickly.",
                "#a78bfa", "#7c3aed", "rgba(124,58,237,.55)", "rgba(124,58,237,.45)", IconMonitor);
        }

        // License key unusable.
        public static string Invalid()
        {
            // The darker stop #e11d48 is rgb(225,29,72), matching the ring and shadow values.
            return Build(
                "Let's sort out your license",
                "The license key on this installation isn't valid. Reach out and we'll get the right key in place for you, quickly.",
                "#fb7185", "#e11d48", "rgba(225,29,72,.55)", "rgba(225,29,72,.45)", IconShieldAlert);
        }

        // Maintenance lapsed: the expiry date is spelled out when known.
        public static string MaintenanceExpired(string expiryDate)
        {
            // A null or empty date drops the clause, giving "license expired. Reach out…"; a value
            // such as "<date>" gives "license expired on <date>. Reach out…". The date text goes
            // into the subtitle unchanged, so the same no-backtick, no-quote rule as for the other
            // arguments applies.
            string expired = string.IsNullOrEmpty(expiryDate) ? string.Empty : " on " + expiryDate;
            return Build(
                "Time to renew your license",
                "Your Content Central license expired" + expired + ". Reach out and we'll get you renewed and back to work, quickly.",
                "#2dd4bf", "#0d9488", "rgba(13,148,136,.55)", "rgba(13,148,136,.45)", IconRefresh);
        }

        // The key is for a different product.
        public static string ProductMismatch()
        {
            // The darker stop #ea580c is rgb(234,88,12), matching the ring and shadow values.
            return Build(
                "Let's get the right key",
                "The license key on this installation is for a different product. Reach out and we'll get the correct key installed for you, quickly.",
                "#fb923c", "#ea580c", "rgba(234,88,12,.55)", "rgba(234,88,12,.45)", IconPackage);
        }
    }
}
