// Functions the web client calls through IJSRuntime.

// The orientation warning (see app.css) stays hidden on pages that work in landscape.
function blockBrowserOrientationError() {
    document.body.classList.add("orientation-error-blocked");
}

function allowBrowserOrientationError() {
    document.body.classList.remove("orientation-error-blocked");
}

// The left fill paints the strip left of the navigation menu in the menu's colour.
function resizeNavbarLeftFill() {
    const fill = document.querySelector(".left-fill");
    const menu = document.querySelector(".main-nav-menu-container");
    if (!fill || !menu) return;
    fill.style.width = Math.max(0, menu.getBoundingClientRect().left) + "px";
}

function initializeNavbarLeftFillResizing() {
    window.addEventListener("resize", resizeNavbarLeftFill);
}

// Content files are fetched as text; an empty string tells the page nothing was found.
async function fetchText(url) {
    try {
        const response = await fetch(url);
        return response.ok ? await response.text() : "";
    } catch {
        return "";
    }
}

async function getLocalizedDisclaimer(dotnetRef, disclaimerBaseKey, lang) {
    const markdown = await fetchText(`${disclaimerBaseKey}.${lang}.md`);
    await dotnetRef.invokeMethodAsync("ContentLoaded", markdown);
}

async function getExtraPageContent(dotnetRef, baseUrl, contentId, lang) {
    const html = await fetchText(`${baseUrl}${contentId}.${lang}.html`);
    await dotnetRef.invokeMethodAsync("ContentLoaded", html);
}

// In-page links of the disclaimer scroll to their section instead of leaving the app.
function setupSectionLinks() {
    document.querySelectorAll(".disclaimer-content a[href^='#']").forEach(link => {
        link.onclick = event => {
            event.preventDefault();
            scrollToElement(link.getAttribute("href").substring(1));
        };
    });
}

function scrollToElement(id) {
    document.getElementById(id)?.scrollIntoView({ behavior: "smooth" });
}
