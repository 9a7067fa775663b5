/* Documentation menu: lists the product's topics from /tree.json, open along the current page's path. */
$(function () {
    var menu = $('#docs-menu');
    if (!menu.length)
        return;

    function renderNodes(nodes) {
        var ul = $('<ul class="docs-tree"></ul>');
        $.each(nodes, function (_, node) {
            var li = $('<li></li>').toggleClass('selected', node.selected).toggleClass('expanded', node.expanded);
            if (node.placeholder)
                li.append($('<span></span>').text(node.name));
            else
                li.append($('<a></a>').attr('href', node.href).attr('title', node.description || '').text(node.name));

            if (node.selected && node.headings.length) {
                var headings = $('<ul class="headings"></ul>');
                $.each(node.headings, function (_, h) {
                    headings.append($('<li></li>').append($('<a></a>').attr('href', '#' + h.id).text(h.title)));
                });
                li.append(headings);
            }
            if (node.expanded && node.nodes.length)
                li.append(renderNodes(node.nodes));
            ul.append(li);
        });
        return ul;
    }

    $.getJSON('/tree.json', { path: window.location.pathname }, function (data) {
        menu.append(renderNodes(data.tree.nodes));
    });
});
