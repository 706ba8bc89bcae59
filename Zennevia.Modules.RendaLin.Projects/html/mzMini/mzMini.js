/* Blank placeholder for the banner player: the real player is a renderer and is not rebuilt. It
   shows no media, only a blank box of the document's size where the banner would play. */
var mzMini = {
    play: function (id, doc) {
        var banner = document.getElementById(id);
        banner.style.width = doc.width + "px";
        banner.style.height = doc.height + "px";
        banner.style.background = "#fff";
    }
};
