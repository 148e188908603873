# Turns tracing on for the frames that run next in this thread.
__pynet_trace_sys__.settrace(__pynet_trace__)
