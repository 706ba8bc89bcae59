/* Flash part of the blank placeholder player: the published movie (mz.swf) is shown by the
   browser's Flash plugin. Digital publications, which have no movie, leave this folder out. */
mzMini.flash = function (id, swf, transparent) {
    document.getElementById(id).innerHTML = '<embed src="' + swf + '" type="application/x-shockwave-flash" width="100%" height="100%" wmode="' + (transparent ? "transparent" : "opaque") + '">';
};
