# Prepares the SSL context: the system trust store is used through truststore when it is installed.
try:
    import truststore
    truststore.inject_into_ssl()
except ImportError:
    pass
