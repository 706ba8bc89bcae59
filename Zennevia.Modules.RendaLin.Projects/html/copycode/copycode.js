/* The banner page's copy code: the frame's address in the code is made absolute, so the code works
   on any website, and a click selects the code and copies it. */
(function () {
    var code = document.getElementById("code");
    var link = document.createElement("a");
    link.href = "mzFrame.html";
    code.value = code.value.replace('src="mzFrame.html"', 'src="' + link.href + '"');
})();

function copyCode(code) {
    code.select();
    document.execCommand("copy");
}
