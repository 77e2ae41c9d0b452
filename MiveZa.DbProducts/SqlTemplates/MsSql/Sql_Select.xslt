<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">SELECT <xsl:for-each select="Columns/Column">[<xsl:value-of select="Name"/>]<xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>
FROM [<xsl:value-of select="Name"/>];
</xsl:template>
</xsl:stylesheet>
