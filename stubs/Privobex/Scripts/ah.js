/* Stand-in for the maker's AH client script: the form validation hook the pages call. */
var AhValidation = {
    InitializeForms: function () {
        $('form').on('submit', function (e) {
            var missing = $(this).find('[required]').filter(function () { return !$.trim($(this).val()); });
            missing.addClass('validation-error');
            if (missing.length) e.preventDefault();
        });
    }
};
