// The recurring-billing files use TaldeTo.Utility and TaldeTo.HttpPostReply by their short names.
global using TaldeTo;
